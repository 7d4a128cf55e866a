/*
 * Handles each alarm broadcast by querying the request table for the unit's rows with Id above
 * publico.ultimoLido and Status below 4, ordered by Id. Only the first row is used: its request
 * text becomes a notification and its Id becomes the new ultimoLido. As a result, several pending
 * rows surface one per alarm, and a row is not announced twice while ultimoLido holds.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Data;
using System.Data.SqlClient;
using System.Timers;
using System.Xml;


namespace BrileNex
{
    [BroadcastReceiver(Enabled = true)]
    public class MsgReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            DataTable dt = null;
            String sigla = "";
            var cabecalho = new XmlDocument();
            int reti = 0;
            String result = "";
            try
            {
                string unidade = publico.unidade.Trim();
                // All returns true for an empty string, so an empty unit is not stopped by this
                // check.
                if (!unidade.All(char.IsDigit))
                {
                    return;
                }
                if (!publico.LerDados(@"SELECT * FROM request WHERE ((Unidade = " + unidade +
                    ") AND (Id > " + publico.ultimoLido.ToString() + ") AND (Status < 4)) ORDER BY Id;", ref dt))
                {
                    // When LerDados reports failure, the text left in publico.lstError is shown.
                    Toast.MakeText(context, publico.lstError, ToastLength.Long).Show();
                    return;
                }
                if (dt.Rows.Count < 1)
                {
                    return;
                }
                var text = dt.Rows[0]["request"].ToString();

                // ultimoLido advances before the notification is built, so a failure while
                // building it does not repeat the same row.
                publico.ultimoLido = long.Parse(dt.Rows[0]["Id"].ToString());
                var resultIntent = new Intent(context, typeof(aLiberacao));
                resultIntent.AddFlags(ActivityFlags.ClearTop);
                var pendingIntent = PendingIntent.GetActivity(context, 0, resultIntent, PendingIntentFlags.OneShot);
                var builder = new Android.Support.V4.App.NotificationCompat.Builder(context, "JANUSNOTIFIC");
                builder.SetAutoCancel(true);
                builder.SetContentTitle("Janus Notificacao");
                builder.SetContentIntent(pendingIntent);
                builder.SetSmallIcon(Resource.Mipmap.icon);
                builder.SetContentText(text.Trim());
                var notificationManager = Android.Support.V4.App.NotificationManagerCompat.From(context);
                // Id 0 replaces any earlier notification from this receiver or from the activity's
                // timer.
                notificationManager.Notify(0, builder.Build());

            }
            catch (Exception ex)
            {
                Toast.MakeText(context, ex.Message, ToastLength.Long).Show();
                Toast.MakeText(context, ex.Message, ToastLength.Long).Show();

            }

        }
    }
}
