/*
 * Gates access with the password that AConfig stores under senha. A match sets permitido and
 * closes. Each miss increments the stored tentativas and sets bloqueado once it reaches 3, after
 * which every press only shows the blocked alert.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace BrileNex
{
    [Activity(Label = "ASenha")]
    public class ASenha : Activity
    {
        ISharedPreferences config;
        ISharedPreferencesEditor editar;
        EditText eSenha;
        Button bOk;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.asenha);

            config = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this);
            eSenha = FindViewById<EditText>(Resource.Id.esenha);
            bOk = FindViewById<Button>(Resource.Id.bOk);
            bOk.Click += this.EntrarClick;
        }
        private void EntrarClick(object sender, EventArgs e)
        {
            // This is checked first, so even the right password is refused once blocked; nothing
            // here clears the flag.
            if (config.GetBoolean("bloqueado", false))
            {
                ApiGateway.Alerta(this, "Acesso bloqueado.");
                return;
            }
            editar = config.Edit();
            if (eSenha.Text == config.GetString("senha", ""))
            {
                editar.PutBoolean("permitido", true);
                editar.Apply();
                Finish();
                return;
            }
            int tentativas = config.GetInt("tentativas", 0) + 1;
            editar.PutInt("tentativas", tentativas);
            // On the third miss tentativas goes from 2 to 3, bloqueado becomes true, and the alert
            // reads tentativa 3 de 3.
            editar.PutBoolean("bloqueado", tentativas >= 3);
            editar.Apply();
            ApiGateway.Alerta(this, "Senha incorreta: tentativa " + tentativas + " de 3.");
        }
    }
}
