using System.IO;
using System.Threading;
using Android.App;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BrileNex.Tests
{
    static class Aparelho
    {
        // A start of the app with these saved prefs ("key=value"), as the start command runs it.
        public static void Iniciar(params string[] prefs)
        {
            File.WriteAllLines(Dispositivo.ArquivoPreferencias, prefs);
            Program.Configurar();
            Dispositivo.Iniciar<MainActivity>();
        }

        // Waits up to 10 s for a toast, dialog or notification that the app's timers and alarms bring.
        public static bool Mostrou(string texto)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                lock (Dispositivo.Ui)
                    if (Dispositivo.Saida.Exists(s => s.Contains(texto))) return true;
            return false;
        }
    }
}
