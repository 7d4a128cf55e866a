/*
 * Shows one report for the period that ADatas saved. The operation code in preferences picks a
 * title and a query that returns the columns campo1 and campo2. ApiGateway.LerApi runs it, and
 * each row becomes a list line with campo2 shown as a two-decimal number. The RES report adds a
 * final line computed from its three rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace BrileNex
{
    [Activity(Label = "ATrabalho")]
    public class ATrabalho : Activity
    {
        ISharedPreferences config;
        TextView tTitulo;
        ListView lista;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.atrabalho);

            config = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this);
            tTitulo = FindViewById<TextView>(Resource.Id.ttitulo);
            lista = FindViewById<ListView>(Resource.Id.lista);

            // Only the period, formatted here from a parsed DateTime, goes into the SQL text.
            string datai = DateTime.ParseExact(config.GetString("datai", ""), "yyyy-MM-dd", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
            // ParseExact throws when a date is missing or in another form, so a period must be
            // saved before this screen opens.
            string dataf = DateTime.ParseExact(config.GetString("dataf", ""), "yyyy-MM-dd", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
            // BETWEEN includes both ends, so rows dated on the first and on the last day both
            // count.
            string periodo = " BETWEEN '" + datai + "' AND '" + dataf + "'";
            string titulo = "";
            string qry = "";
            // A code that matches no case leaves the title blank and qry empty, and that empty
            // query still goes to LerApi.
            string operacao = config.GetString("operacao", "");
            switch (operacao)
            {
                case "VEN":
                    titulo = "Vendas";
                    // Gives one line per day, with that day's totals summed.
                    qry = "SELECT DATE_FORMAT(data, '%d/%m/%Y') AS campo1, SUM(total) AS campo2 FROM vendas WHERE data" + periodo + " GROUP BY data ORDER BY data";
                    break;
                case "PRV":
                    titulo = "Produtos Vendidos";
                    // Items are filtered by the date of the sale they belong to, then summed per
                    // product.
                    qry = "SELECT i.produto AS campo1, SUM(i.quantidade) AS campo2 FROM itens i JOIN vendas v ON v.id = i.venda WHERE v.data" + periodo + " GROUP BY i.produto ORDER BY i.produto";
                    break;
                case "REC":
                    titulo = "Recebimentos";
                    // Paid entries are picked by payment date; PAG below differs only in tipo.
                    qry = "SELECT descricao AS campo1, valor AS campo2 FROM contas WHERE tipo = 'R' AND pagamento" + periodo + " ORDER BY pagamento, id";
                    break;
                case "PAG":
                    titulo = "Pagamentos";
                    qry = "SELECT descricao AS campo1, valor AS campo2 FROM contas WHERE tipo = 'P' AND pagamento" + periodo + " ORDER BY pagamento, id";
                    break;
                case "ARE":
                    titulo = "A Receber";
                    // Picks open entries, meaning unpaid ones due within the period; APG below
                    // differs only in tipo.
                    qry = "SELECT descricao AS campo1, valor AS campo2 FROM contas WHERE tipo = 'R' AND pagamento IS NULL AND vencimento" + periodo + " ORDER BY vencimento, id";
                    break;
                case "APG":
                    titulo = "A Pagar";
                    qry = "SELECT descricao AS campo1, valor AS campo2 FROM contas WHERE tipo = 'P' AND pagamento IS NULL AND vencimento" + periodo + " ORDER BY vencimento, id";
                    break;
                case "CXA":
                    titulo = "Caixa";
                    qry = "SELECT historico AS campo1, valor AS campo2 FROM caixa WHERE data" + periodo + " ORDER BY data, id";
                    break;
                case "RES":
                    titulo = "Resultado";
                    // Always returns three rows in this order. COALESCE turns an empty sum into 0,
                    // because Convert.ToDecimal below throws on a database null.
                    qry = "SELECT 'Vendas' AS campo1, COALESCE(SUM(total), 0) AS campo2 FROM vendas WHERE data" + periodo +
                        " UNION ALL SELECT 'Recebimentos', COALESCE(SUM(valor), 0) FROM contas WHERE tipo = 'R' AND pagamento" + periodo +
                        " UNION ALL SELECT 'Pagamentos', COALESCE(SUM(valor), 0) FROM contas WHERE tipo = 'P' AND pagamento" + periodo;
                    break;
            }
            tTitulo.Text = titulo + " " + datai + " a " + dataf;

            DataTable dt = ApiGateway.LerApi(qry);
            if (dt == null)
            {
                ApiGateway.Alerta(this, ApiGateway.erro);
                return;
            }
            var itens = new List<Lista>();
            foreach (DataRow r in dt.Rows)
            {
                // N2 uses the current culture, so 1234.5 becomes 1,234.50 under en-US.
                itens.Add(new Lista { campo1 = r["campo1"].ToString(), campo2 = Convert.ToDecimal(r["campo2"]).ToString("N2") });
            }
            if (operacao == "RES")
            {
                // Row 0 is sales, row 1 receipts and row 2 payments, so sales of 100, receipts of
                // 50 and payments of 30 give 120.00.
                decimal resultado = Convert.ToDecimal(dt.Rows[0]["campo2"]) + Convert.ToDecimal(dt.Rows[1]["campo2"]) - Convert.ToDecimal(dt.Rows[2]["campo2"]);
                itens.Add(new Lista { campo1 = "Resultado", campo2 = resultado.ToString("N2") });
            }
            lista.Adapter = new ListaAdapter(this, itens);
        }
    }
}
