// Stand-in for the phone (the Android head): the platform services Forms asks the device for.
// One dedicated thread plays the phone's main thread (a queue and a SynchronizationContext that
// posts to it, so `await` in the app's commands comes back to it); timers, the animation ticker,
// opening a URL (printed as `URL: <uri>` and recorded) and trivial sizes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace WebService2.Dispositivo
{
    /// <summary>The phone's main thread: runs queued work one item at a time.</summary>
    public sealed class HiloPrincipal : SynchronizationContext
    {
        private readonly BlockingCollection<Action> cola = new BlockingCollection<Action>();
        private readonly Thread hilo;
        private int pendientes;

        /// <summary>Runs on the main thread after each work item (the device checks the screen).</summary>
        internal Action DespuesDeCadaTarea;
        /// <summary>Exceptions that escaped to the main loop (on a phone they would crash the app).</summary>
        public readonly List<Exception> Errores = new List<Exception>();
        public DateTime UltimaActividad { get; private set; } = DateTime.UtcNow;

        public HiloPrincipal()
        {
            hilo = new Thread(Bucle) { IsBackground = true, Name = "HiloPrincipal" };
            hilo.Start();
        }

        public bool EsEsteHilo => Thread.CurrentThread == hilo;
        public bool Ocioso => Volatile.Read(ref pendientes) == 0;

        public override void Post(SendOrPostCallback d, object state) => Encolar(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Ejecutar(() => { d(state); return 0; });

        public override SynchronizationContext CreateCopy() => this;

        public void Encolar(Action accion)
        {
            Interlocked.Increment(ref pendientes);
            cola.Add(accion);
        }

        /// <summary>Runs a function on the main thread and waits for its result.</summary>
        public T Ejecutar<T>(Func<T> funcion, int esperaMs = 30000)
        {
            if (EsEsteHilo) return funcion();
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Encolar(() =>
            {
                try { tcs.SetResult(funcion()); }
                catch (Exception ex) { tcs.SetException(ex); }
            });
            if (!tcs.Task.Wait(esperaMs)) throw new TimeoutException("El hilo principal no respondió en " + esperaMs + " ms.");
            return tcs.Task.GetAwaiter().GetResult();
        }

        private void Bucle()
        {
            SetSynchronizationContext(this);
            foreach (var accion in cola.GetConsumingEnumerable())
            {
                try { accion(); }
                catch (Exception ex)
                {
                    lock (Errores) Errores.Add(ex);
                    Console.Error.WriteLine("ERROR en el hilo principal: " + ex);
                }
                try { if (cola.Count == 0) DespuesDeCadaTarea?.Invoke(); }
                catch (Exception ex) { Console.Error.WriteLine("ERROR al revisar la pantalla: " + ex); }
                UltimaActividad = DateTime.UtcNow;
                Interlocked.Decrement(ref pendientes);
            }
        }
    }

    /// <summary>Forms' IPlatformServices as the Android head would give it.</summary>
    public sealed class ServiciosPlataforma : IPlatformServices
    {
        private readonly HiloPrincipal hilo;
        private static readonly HttpClient http = new HttpClient();

        /// <summary>URLs the app asked the phone to open (Device.OpenUri, Launcher).</summary>
        public readonly List<string> UrlsAbiertas = new List<string>();
        public event Action Salir;

        public ServiciosPlataforma(HiloPrincipal hilo) { this.hilo = hilo; }

        public bool IsInvokeRequired => !hilo.EsEsteHilo;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => hilo.Encolar(action);

        public Ticker CreateTicker() => new TickerTexto(hilo);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(input))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 14;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            http.GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() =>
            throw new NotSupportedException("El dispositivo de texto no tiene almacenamiento aislado.");

        public void OpenUriAction(Uri uri)
        {
            lock (UrlsAbiertas) UrlsAbiertas.Add(uri.ToString());
            Console.WriteLine("URL: " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => hilo.Encolar(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Salir?.Invoke();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 20));
    }

    /// <summary>The animation clock: ticks every 16 ms on the main thread while Forms wants it.</summary>
    internal sealed class TickerTexto : Ticker
    {
        private readonly HiloPrincipal hilo;
        private Timer timer;
        public TickerTexto(HiloPrincipal hilo) { this.hilo = hilo; }

        protected override void EnableTimer() =>
            timer = new Timer(_ => hilo.Encolar(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>A 360x640 phone screen.</summary>
    internal sealed class InfoDispositivo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }
}
