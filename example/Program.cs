// The start: runs MainActivity, the MainLauncher, on the console device (stubs/Android),
// with the settings pointed at this machine's stand-in servers (stubs/servidores.sh).
using System;
using Android.App;

namespace BrileNex
{
    public static class Program
    {
        public static void Configurar()
        {
            publico.ConnectionString = "Server=127.0.0.1;Port=3307;Database=appman;Uid=root;Password=;";
            publico.sitecentral = "http://127.0.0.1:63199/api?operacao=L&dados=";
            publico.siteddns = "http://127.0.0.1:63199/ws/localddns.php?";
        }

        static void Main()
        {
            Configurar();
            Dispositivo.Executar<MainActivity>(Console.In);
        }
    }
}
