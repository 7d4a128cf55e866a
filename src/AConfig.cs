/*
 * Shows a settings form for the unit code, server, external address, schema and password,
 * prefilled from the default shared preferences. On OK it requires a numeric unit code and writes
 * all five fields back under the same keys. It then copies four of them into the static fields of
 * publico and ApiGateway, so later calls see them without rereading preferences, and closes with
 * Result.Ok.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace BrileNex
{
    [Activity(Label = "AConfig")]
    public class AConfig : Activity
    {
        ISharedPreferences config;
        ISharedPreferencesEditor editar;
        EditText eCnpj;
        EditText eServidor;
        EditText eExterno;
        EditText eEsquema;
        EditText eSenha;
        Button bOk;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.aconfig);

            config = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this);
            eCnpj = FindViewById<EditText>(Resource.Id.ecnpj);
            eServidor = FindViewById<EditText>(Resource.Id.eservidor);
            eExterno = FindViewById<EditText>(Resource.Id.eexterno);
            eEsquema = FindViewById<EditText>(Resource.Id.eesquema);
            eSenha = FindViewById<EditText>(Resource.Id.esenha);
            bOk = FindViewById<Button>(Resource.Id.bOk);

            // A key that was never saved shows as an empty field.
            eCnpj.Text = config.GetString("cnpj", "");
            eServidor.Text = config.GetString("servidor", "");
            eExterno.Text = config.GetString("externo", "");
            eEsquema.Text = config.GetString("esquema", "");
            eSenha.Text = config.GetString("senha", "");

            bOk.Click += this.SalvarClick;
        }
        private void SalvarClick(object sender, EventArgs e)
        {
            if (!ApiGateway.ENumerico(eCnpj.Text))
            {
                ApiGateway.Alerta(this, "Código da unidade deve ser numérico.");
                return;
            }
            editar = config.Edit();
            editar.PutString("cnpj", eCnpj.Text.Trim());
            editar.PutString("servidor", eServidor.Text.Trim());
            editar.PutString("externo", eExterno.Text.Trim());
            editar.PutString("esquema", eEsquema.Text.Trim());
            // Only the password is saved untrimmed, so its spaces count; ASenha compares the typed
            // text against this same key.
            editar.PutString("senha", eSenha.Text);
            editar.Apply();

            publico.unidade = eCnpj.Text.Trim();
            ApiGateway.unidade = eCnpj.Text.Trim();
            ApiGateway.servidor = eServidor.Text.Trim();
            ApiGateway.sexterno = eExterno.Text.Trim();
            ApiGateway.nomebd = eEsquema.Text.Trim();

            // The result must be set before Finish to reach the caller. The rejected-code path
            // returns earlier, which leaves the form open and the result Canceled.
            SetResult(Result.Ok);
            Finish();
        }
    }
}
