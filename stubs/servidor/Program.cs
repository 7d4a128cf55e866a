// Stand-in for the three servers that BrileNex calls, doing the work on MariaDB:
// - the store server, POST /api/geral {tipo, comando (base64 SQL), nomebd}: CONECTADO,
//   LERDADOS, EXECUTAR and TRANSACAO, run in database nomebd;
// - the central site, ?operacao=L&dados=D: the pending requests of a unit in appman.request;
// - the DDNS, ?operacao=LER&codigo=C: the address given for C on the command line.
// Usage: mono servidor.exe "<MariaDB connection string>" [code=address ...]
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servidor
{
    static class Program
    {
        static string conexao;
        static readonly Dictionary<string, string> enderecos = new Dictionary<string, string>();

        static void Main(string[] args)
        {
            conexao = args[0];
            foreach (var a in args.Skip(1)) enderecos[a.Split('=')[0]] = a.Split('=')[1];
            var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:63313/");
            http.Prefixes.Add("http://127.0.0.1:63199/");
            http.Start();
            while (true)
            {
                var c = http.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Atender(c));
            }
        }

        static void Atender(HttpListenerContext c)
        {
            string resposta;
            var q = c.Request.QueryString;
            try
            {
                if (q["operacao"] == "LER") resposta = Ddns(q["codigo"]);
                else if (q["operacao"] == "L") resposta = Central(q["dados"]);
                else resposta = Loja(new StreamReader(c.Request.InputStream).ReadToEnd());
            }
            catch (Exception e)
            {
                c.Response.StatusCode = 500;
                resposta = e.Message;
            }
            var b = Encoding.UTF8.GetBytes(resposta);
            c.Response.ContentType = "application/json";
            try
            {
                c.Response.OutputStream.Write(b, 0, b.Length);
                c.Response.Close();
            }
            catch (IOException) { } // the client gave up waiting
        }

        static MySqlConnection Abrir(string banco)
        {
            var db = new MySqlConnection(new MySqlConnectionStringBuilder(conexao) { Database = banco }.ConnectionString);
            db.Open();
            return db;
        }

        static string Para64(string texto) => Convert.ToBase64String(Encoding.UTF8.GetBytes(texto));

        static string Loja(string corpo)
        {
            var p = JObject.Parse(corpo);
            var r = new Dictionary<string, string> { ["msg"] = "", ["erro"] = "", ["xsd"] = "", ["xml"] = "" };
            try
            {
                var sql = Encoding.UTF8.GetString(Convert.FromBase64String((string)p["comando"]));
                using (var db = Abrir((string)p["nomebd"]))
                {
                    switch ((string)p["tipo"])
                    {
                        case "CONECTADO":
                            r["msg"] = "CONECTADO";
                            break;
                        case "LERDADOS":
                            var t = new DataTable("tabela");
                            new MySqlDataAdapter(sql, db).Fill(t);
                            var s = new StringWriter();
                            t.WriteXmlSchema(s);
                            r["xsd"] = Para64(s.ToString());
                            s = new StringWriter();
                            t.WriteXml(s);
                            r["xml"] = Para64(s.ToString());
                            break;
                        case "EXECUTAR":
                            new MySqlCommand(sql, db).ExecuteNonQuery();
                            break;
                        case "TRANSACAO":
                            using (var tx = db.BeginTransaction())
                            {
                                new MySqlCommand(sql, db, tx).ExecuteNonQuery();
                                tx.Commit();
                            }
                            break;
                        default:
                            throw new ArgumentException("tipo desconhecido: " + p["tipo"]);
                    }
                }
            }
            catch (Exception e)
            {
                r["msg"] = r["erro"] = e.Message;
            }
            return JsonConvert.SerializeObject(r);
        }

        // D is the base64 of <pedido><unidade>U</unidade></pedido> with + / = written . _ ,
        static string Central(string dados)
        {
            string xml;
            try
            {
                var pedido = new XmlDocument();
                pedido.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(
                    dados.Replace('.', '+').Replace('_', '/').Replace(',', '='))));
                var lista = new XElement("liberacoes");
                using (var db = Abrir("appman"))
                using (var cmd = new MySqlCommand("SELECT Id, request FROM request WHERE Unidade = @u AND Status < 4 ORDER BY Id", db))
                {
                    cmd.Parameters.AddWithValue("@u", pedido.SelectSingleNode("/pedido/unidade").InnerText);
                    using (var r = cmd.ExecuteReader())
                        while (r.Read()) lista.Add(new XElement("lista", new XElement("id", r[0]), new XElement("request", r[1])));
                }
                xml = lista.ToString();
            }
            catch (Exception e)
            {
                xml = new XElement("erro", e.Message).ToString();
            }
            return JsonConvert.SerializeObject(Para64(xml).Replace('+', '.').Replace('/', '_').Replace('=', ','));
        }

        static string Ddns(string codigo)
            => JsonConvert.SerializeObject(enderecos.TryGetValue(codigo ?? "", out var ip)
                ? new { resultado = ip, erro = "" }
                : new { resultado = "", erro = "codigo desconhecido: " + codigo });
    }
}
