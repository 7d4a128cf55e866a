using System.IO;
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
    }
}
