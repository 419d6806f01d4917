/*
 * Shows a fresh MenuView in ContendedorCuerpo when the page is built and again on each
 * BtnInicio_Clicked, replacing any earlier content.
 */
using System;
using Xamarin.Forms;

namespace WebService2
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            var menuView = new MenuView();
            ContendedorCuerpo.Children.Clear();
            ContendedorCuerpo.Children.Add(menuView);
        }

        private void BtnInicio_Clicked(object sender, EventArgs e)
        {
            var menuView = new MenuView();
            // Clearing first leaves the new menu as the only child, so repeated clicks don't stack
            // menus.
            ContendedorCuerpo.Children.Clear();
            ContendedorCuerpo.Children.Add(menuView);
        }
    }
}
