/*
 * Starts the app by loading saved connection settings from the default shared preferences into the
 * static publico and ApiGateway state. It then resets the per-launch flags and sets the date range
 * to today, and wires every menu button. Most report buttons store an operation code under
 * "operacao" and then open ATrabalho. A 3000 ms timer polls a remote site for the unit; when the
 * reply holds a lista element, it stores the reply in publico.lista, posts a notification and
 * opens aLiberacao. The timer then stays off until that screen returns with request code 9. A
 * repeating alarm separately drives MsgReceiver, and AConfig returns with code 11 so the server
 * address is refreshed and saved.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net.Wifi;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using System.Web;
using Android.Widget;
using Android.OS;
using System;
using System.Data;
using System.Data.Sql;
using System.Text;
using Newtonsoft.Json;
using System.Net;
using IO = System.IO;
using System.Timers;
using System.Xml;
using BrileNex.ReqExiste;
using pub = BrileNex.ApiGateway;

namespace BrileNex
{
    [Activity(Label = "BrileNex", MainLauncher = true, Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : Activity
    {
        /// <summary>
        /// Default shared preferences, reloaded in OnActivityResult before the server address is
        /// written back.
        /// </summary>
        ISharedPreferences config;
        ISharedPreferencesEditor editar;
        TextView tversao;
        Button bConfig;
        Button bSenha;
        Button bDatas;
        Button bVendas;
        Button bRecebs;
        Button bPagams;
        Button bCaixa;
        Button bResultado;
        Button bSair;
        Button bAReceber;
        Button bAPagar;
        Button bProdVendido;
        Button bLiberar;
        /// <summary>
        /// System.Timers.Timer raises Elapsed off the UI thread, which is why DisparaTimer posts
        /// its toasts through RunOnUiThread.
        /// </summary>
        System.Timers.Timer nt;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.mprincipal);

            // The channel is registered before the timer and the alarm are started, because both
            // notification builders post to this channel id.
            CreateNotificationChannel();

            config = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this);
            // Keys that were never saved read as empty strings; an empty cnpj later sends the user
            // to AConfig.
            publico.unidade = config.GetString("cnpj", "");
            pub.servidor = config.GetString("servidor", "");
            pub.sexterno = config.GetString("externo", "");
            pub.unidade = config.GetString("cnpj", "");
            pub.nomebd = config.GetString("esquema", "");
            editar = config.Edit();
            // Every launch resets permitido and bloqueado to false and tentativas to 0, and sets
            // datai and dataf to today as yyyy-MM-dd, so none of these carry over from an earlier
            // run.
            editar.PutBoolean("permitido", false);
            editar.PutBoolean("bloqueado", false);
            editar.PutInt("tentativas", 0);
            editar.PutString("datai", DateTime.Today.ToString("yyyy-MM-dd"));
            editar.PutString("dataf", DateTime.Today.ToString("yyyy-MM-dd"));
            // Apply writes to disk in the background, but the in-memory preferences hold the new
            // values as soon as it returns.
            editar.Apply();

            tversao = FindViewById<TextView>(Resource.Id.tversao);
            tversao.Text = "Versão " + publico.versao;

            bConfig = FindViewById<Button>(Resource.Id.bConfig);
            bSenha = FindViewById<Button>(Resource.Id.bSenha);
            bDatas = FindViewById<Button>(Resource.Id.bDatas);
            bVendas = FindViewById<Button>(Resource.Id.bVendas);
            bRecebs = FindViewById<Button>(Resource.Id.bRec);
            bPagams = FindViewById<Button>(Resource.Id.bPag);
            bCaixa = FindViewById<Button>(Resource.Id.bCaixa);
            bResultado = FindViewById<Button>(Resource.Id.bResult);
            bAReceber = FindViewById<Button>(Resource.Id.bReceber);
            bAPagar = FindViewById<Button>(Resource.Id.bPagar);
            bProdVendido = FindViewById<Button>(Resource.Id.bProdVend);
            bSair = FindViewById<Button>(Resource.Id.bSair);
            bLiberar = FindViewById<Button>(Resource.Id.bLiberar);

            // Each button has exactly one handler; the report buttons differ only in the operation
            // code they store.
            bConfig.Click += this.ConfClick;
            bSenha.Click += this.SenhaClick;
            bSair.Click += this.SairClick;
            bDatas.Click += this.DatasClick;
            bVendas.Click += this.VendasClick;
            bRecebs.Click += this.RecebimentosClick;
            bPagams.Click += this.PagamentosClick;
            bCaixa.Click += this.CaixaClick;
            bProdVendido.Click += this.ProdVendClick;
            bAPagar.Click += this.APagarClick;
            bAReceber.Click += this.AReceberClick;
            bLiberar.Click += this.LiberarClick;
            bResultado.Click += this.ResultadoClick;


            // Each tick first disables the timer, so ticks do not pile up while a slow download
            // runs.
            nt = new System.Timers.Timer();
            nt.Interval = 3000;
            nt.Elapsed += new System.Timers.ElapsedEventHandler(DisparaTimer);
            nt.Enabled = true;
            // The alarm is started before the unit check, so it is scheduled even on a first run
            // with no settings saved.
            IniciarAlarme();
            // With no saved cnpj the user goes to AConfig; request code 11 makes OnActivityResult
            // refresh the server address when that screen closes.
            if (pub.unidade.Trim() == "")
            {
                Intent i = new Intent(this, typeof(AConfig));
                StartActivityForResult(i, 11);
            }


        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Code 9 comes back from aLiberacao; the timer was left disabled after a list was
            // found, and it restarts here at 3000 ms.
            if (requestCode == 9)
            {
                nt.Interval = 3000;
                nt.Enabled = true;
            }
            // Code 11 is handled whatever resultCode is; the recomputed address is saved under
            // "servidor" so the next OnCreate loads it.
            if (requestCode == 11)
            {
                pub.servidor = pub.PegarIPServidor();
                config = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this);
                editar = config.Edit();
                editar.PutString("servidor", pub.servidor);
                editar.Apply();

            }
        }
        /// <summary>
        /// Schedules MsgReceiver to fire every 2000 ms from now, waking the device. Request code 0
        /// with no flags yields the same PendingIntent on each call, so a later call replaces the
        /// alarm instead of adding another. Android treats repeating alarms as inexact, so the real
        /// spacing may be longer.
        /// </summary>
        public void IniciarAlarme()
        {
            AlarmManager alarmManager = (AlarmManager)GetSystemService(AlarmService);

            Intent intent = new Intent(this, typeof(MsgReceiver));
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(this, 0, intent, 0);

            alarmManager.SetRepeating(AlarmType.RtcWakeup,
                new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds(),
                2000, pendingIntent);
        }
        private void CreateNotificationChannel()
        {
            // Below API 26, notifications need no channel, so nothing is registered.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the support library). 
                return;
            }
            string name = "janusnotificacoes";
            string description = "Notificacoes do sistema Janus.";
            var channel = new NotificationChannel("JANUSNOTIFIC", name, Android.App.NotificationImportance.Default)
            {
                Description = description,
            };
            var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        private void SairClick(object sender, EventArgs e)
        {
            // Closes this activity together with any activities beneath it in the same task.
            FinishAffinity();
        }
        private void LiberarClick(object sender, EventArgs e)
        {
            // The flag is flipped before PegarIPServidor is called, and the button text names the
            // mode now in use.
            if (pub.eexterno)
            {
                bLiberar.Text = "SERVIDOR LOCAL";
                pub.eexterno = false;
                pub.servidor = pub.PegarIPServidor();
            }
            else
            {
                bLiberar.Text = "SERVIDOR REMOTO";
                pub.eexterno = true;
                pub.servidor = pub.PegarIPServidor();
            }
        }
        private void ConfClick(object sender, EventArgs e)
        {
            // Request code 11 ties AConfig's return to the server-address refresh in
            // OnActivityResult.
            Intent i = new Intent(this, typeof(AConfig));
            StartActivityForResult(i, 11);
        }
        private void SenhaClick(object sender, EventArgs e)
        {
            // Started without a result, so returning from ASenha triggers nothing here.
            Intent i = new Intent(this, typeof(ASenha));
            StartActivity(i);
        }
        private void DatasClick(object sender, EventArgs e)
        {
            Intent i = new Intent(this, typeof(ADatas));
            StartActivity(i);
        }
       private void AReceberClick(object sender, EventArgs e)
        {
            // Apply runs before StartActivity, so ATrabalho starts with ARE already in the
            // in-memory preferences. The seven handlers below follow the same pattern with APG,
            // PRV, VEN, REC, PAG, CXA and RES.
            editar = config.Edit();
            editar.PutString("operacao", "ARE");
            editar.Apply();

            Intent i = new Intent(this, typeof(ATrabalho));
            StartActivity(i);

        }
        private void APagarClick(object sender, EventArgs e)
        {
            editar = config.Edit();
            editar.PutString("operacao", "APG");
            editar.Apply();

            Intent i = new Intent(this, typeof(ATrabalho));
            StartActivity(i);

        }
        private void ProdVendClick(object sender, EventArgs e)
        {
            editar = config.Edit();
            editar.PutString("operacao", "PRV");
            editar.Apply();

            Intent i = new Intent(this, typeof(ATrabalho));
            StartActivity(i);

        }
        private void VendasClick(object sender, EventArgs e)
        {
            editar = config.Edit();
            editar.PutString("operacao", "VEN");
            editar.Apply();

            Intent i = new Intent(this, typeof(ATrabalho));
            StartActivity(i);

        }
        private void RecebimentosClick(object sender, EventArgs e)
        {
            editar = config.Edit();
            editar.PutString("operacao", "REC");
            editar.Apply();

            Intent i = new Intent(this, typeof(ATrabalho));
            StartActivity(i);

        }
        private void PagamentosClick(object sender, EventArgs e)
        {
            editar = config.Edit();
            editar.PutString("operacao", "PAG");
            editar.Apply();

            Intent i = new Intent(this, typeof(ATrabalho));
            StartActivity(i);

        }
        private void CaixaClick(object sender, EventArgs e)
        {
            editar = config.Edit();
            editar.PutString("operacao", "CXA");
            editar.Apply();

            Intent i = new Intent(this, typeof(ATrabalho));
            StartActivity(i);

        }
        private void ResultadoClick(object sender, EventArgs e)
        {
            editar = config.Edit();
            editar.PutString("operacao", "RES");
            editar.Apply();

            Intent i = new Intent(this, typeof(ATrabalho));
            StartActivity(i);

        }
        /// <summary>
        /// Runs on each timer tick. It asks the central site about the unit and, only when the
        /// reply contains a lista element, notifies and opens aLiberacao.
        /// </summary>
        void DisparaTimer(Object sender, ElapsedEventArgs e)
        {
            DataTable dt = null;
            String sigla = "";
            var cabecalho = new XmlDocument();
            var servico = new request_existe_cf();
            int reti = 0;
            String result = "0";
            try
            {
                // Every early return and the catch block turn the timer back on; the success path
                // leaves it off until aLiberacao returns with code 9.
                nt.Enabled = false;
                string vsite = publico.sitecentral;
                // The request is a small XML document holding the trimmed unit; once encoded, it
                // is appended to the end of the site address.
                string vtexto = "<pedido><unidade>" + publico.unidade.Trim() + "</unidade></pedido>";

                WebClient webClient = new WebClient();

                // TextoTo64 and then EncodeBase64 are applied here, and the reply is undone in the
                // reverse order, DecodeBase64 then TextoFrom64.
                vtexto = publico.EncodeBase64(publico.TextoTo64(vtexto));
                vsite = vsite + vtexto;
                vtexto = webClient.DownloadString(vsite);
                webClient.Dispose();
                // Cuts one leading and one trailing character. For example, a 10-character reply
                // with no surrounding whitespace becomes 9 after the first cut and 8 after the
                // second. A reply shorter than two characters throws and lands in the catch block.
                vtexto = vtexto.Substring(1);
                vtexto = vtexto.Substring(0, vtexto.Trim().Length - 1);
                vtexto = publico.TextoFrom64(publico.DecodeBase64(vtexto));

                // A reply containing an erro tag is shown whole as a toast and is never parsed as
                // XML.
                if (vtexto.IndexOf("<erro>") != -1)
                {
                    string erro = vtexto;
                    RunOnUiThread(() => Toast.MakeText(this, $"{erro}", ToastLength.Long).Show());
                    nt.Interval = 3000;
                    nt.Enabled = true;
                    return;
                }
                cabecalho.LoadXml(vtexto);

                // No lista element means there is nothing to show: no notification is posted and
                // polling resumes.
                if (cabecalho.GetElementsByTagName("lista").Count < 1)
                {
                    nt.Interval = 3000;
                    nt.Enabled = true;
                    return;
                }

                // The whole reply is copied into publico.lista before aLiberacao is started.
                publico.lista.LoadXml(cabecalho.OuterXml);
                var resultIntent = new Intent(this, typeof(aLiberacao));
                resultIntent.AddFlags(ActivityFlags.ClearTop);
                // OneShot lets the notification's intent be used only once; ClearTop brings an
                // existing aLiberacao to the top instead of stacking another instance.
                var pendingIntent = PendingIntent.GetActivity(this, 0, resultIntent, PendingIntentFlags.OneShot);
                var builder = new Android.Support.V4.App.NotificationCompat.Builder(this, "JANUSNOTIFIC");
                builder.SetAutoCancel(true);
                builder.SetContentTitle("Janus Notificacao");
                builder.SetContentIntent(pendingIntent);
                builder.SetSmallIcon(Resource.Mipmap.icon);
                builder.SetContentText(cabecalho.OuterXml);
                var notificationManager = Android.Support.V4.App.NotificationManagerCompat.From(this);
                // Notification id 0 is the same id MsgReceiver uses, so each new notification
                // replaces the previous one.
                notificationManager.Notify(0, builder.Build());

                Intent i = new Intent(this, typeof(aLiberacao));
                // Request code 9 is what later restarts the timer in OnActivityResult.
                StartActivityForResult(i, 9);

            }
            catch (Exception x)
            {
                // Any failure, from the download to XML parsing, is reported as a toast on the UI
                // thread. The timer is re-enabled with its current interval.
                string mensagem = x.Message;
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, mensagem, ToastLength.Long).Show();
                    Toast.MakeText(this, mensagem, ToastLength.Long).Show();
                });
                nt.Enabled = true;

            }

        }

    }
}
