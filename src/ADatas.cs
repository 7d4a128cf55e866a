/*
 * Edits the reporting period kept in the preferences datai and dataf. Both fields must parse
 * exactly as yyyy-MM-dd in the invariant culture. On success they are saved back in that canonical
 * form, which ATrabalho parses again with the same pattern, and the screen closes.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace BrileNex
{
    [Activity(Label = "ADatas")]
    public class ADatas : Activity
    {
        ISharedPreferences config;
        ISharedPreferencesEditor editar;
        EditText eDatai;
        EditText eDataf;
        Button bOk;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.adatas);

            config = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this);
            eDatai = FindViewById<EditText>(Resource.Id.edatai);
            eDataf = FindViewById<EditText>(Resource.Id.edataf);
            bOk = FindViewById<Button>(Resource.Id.bOk);

            eDatai.Text = config.GetString("datai", "");
            eDataf.Text = config.GetString("dataf", "");

            bOk.Click += this.SalvarClick;
        }
        private void SalvarClick(object sender, EventArgs e)
        {
            DateTime datai, dataf;
            // The format is exact, so a month or day without its leading zero, or any other
            // separator, fails. One bad field rejects both.
            if (!DateTime.TryParseExact(eDatai.Text.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out datai) ||
                !DateTime.TryParseExact(eDataf.Text.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dataf))
            {
                ApiGateway.Alerta(this, "Data inválida: use aaaa-mm-dd.");
                return;
            }
            editar = config.Edit();
            editar.PutString("datai", datai.ToString("yyyy-MM-dd"));
            editar.PutString("dataf", dataf.ToString("yyyy-MM-dd"));
            editar.Apply();
            // There is no SetResult, so a caller waiting for a result gets Canceled even after a
            // save.
            Finish();
        }
    }
}
