// The start: runs MainActivity, the MainLauncher, on the console device (stubs/Android),
// with the settings pointed at this machine's stand-in servers (stubs/servidor).
using System;
using Android.App;

namespace BrileNex
{
    static class Program
    {
        static void Main()
        {
            Dispositivo.Executar<MainActivity>(Console.In);
        }
    }
}
