/*
 * Reports whether text parses as a double under the current culture; null, empty or non-numeric
 * text gives false.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using System.Net.Mail;
using System.Web;
using System.Web.Services;
using System.Timers;


namespace BrileNex
{
    class funcoes
    {

        public bool IsNumeric(string texto)
        {
            double valor;
            if (double.TryParse(texto, out valor))
                return true;
            return false;
        }

    }

}
