/*
 * Lists the requests held in the XML document publico.lista, one line per lista element with its
 * id and request text. Tapping a line sets that request's Status to 4 through publico.ExecutarCMD.
 * The line is dropped only when that update succeeds.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Android.App;
using Android.OS;
using Android.Widget;
using MySql.Data.MySqlClient;

namespace BrileNex
{
    [Activity(Label = "aLiberacao")]
    public class aLiberacao : Activity
    {
        ListView lista;
        List<Lista> itens = new List<Lista>();
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.aliberacao);

            lista = FindViewById<ListView>(Resource.Id.lista);
            foreach (XmlNode no in publico.lista.GetElementsByTagName("lista"))
            {
                // Each element needs id and request children; a missing one throws here.
                itens.Add(new Lista { campo1 = no["id"].InnerText, campo2 = no["request"].InnerText });
            }
            lista.Adapter = new ListaAdapter(this, itens);
            lista.ItemClick += this.LiberarClick;
        }
        private void LiberarClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Positions match itens because the adapter is rebuilt from this list after each
            // removal.
            Lista item = itens[e.Position];
            if (!publico.ExecutarCMD("UPDATE request SET Status = 4 WHERE Id = @id", new MySqlParameter("@id", long.Parse(item.campo1))))
            {
                ApiGateway.Alerta(this, publico.lstError);
                return;
            }
            itens.RemoveAt(e.Position);
            lista.Adapter = new ListaAdapter(this, itens);
            Toast.MakeText(this, "Liberado: " + item.campo2, ToastLength.Short).Show();
        }
    }
}
