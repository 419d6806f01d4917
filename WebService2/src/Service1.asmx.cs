/*
 * Exposes one SOAP web method that returns a fixed greeting.
 */
using System.Web;
using System.Web.Services;

namespace WebService2
{
	public partial class Service1 : System.Web.Services.WebService
	{
		public Service1()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the component container, which may be null.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[WebMethod]
		public string HelloWorld()
		{
			return "Hello World";
		}
	}
}
