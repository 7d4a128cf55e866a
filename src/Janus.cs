/*
 * Sends SQL text to a remote HTTP service and also gives direct MySQL access helpers. ApiGateway
 * builds each JSON command from three parts: a type (CONECTADO, EXECUTAR, LERDADOS or TRANSACAO),
 * the SQL encoded as Base64, and the database name. It posts the command through AcessarApiX to
 * the host in `servidor` on port 63313 and parses the reply into the shared static `dados`, with
 * failure text in `erro`. LerApi turns the Base64 schema and data XML in a reply into a DataTable
 * through MontarTabela. publico reopens one MySQL connection before every read or command and
 * reports failures in lstError. All state is static, so each call overwrites `dados`, `result` and
 * `erro`, and callers must read them before the next call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using Android.App;
using Android.Content;
using Android.Provider;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Views;
using Android.Database;
using Android.Content.Res;
using Android.Views.InputMethods;
using Android.Runtime;
using Android.Locations;
using Android.Telephony;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net;
using System.Security.Cryptography.X509Certificates;
//
//       ATENÇÃO: GARANTIR RETORNO NOS MÉTODOS PÚBLICOS
//
namespace BrileNex
{
    public static class ApiGateway
    {
        /// <summary>
        /// Last failure message, set by every catch block and most failure paths; callers read it
        /// after a false, null or empty return.
        /// </summary>
        public static string erro;
        /// <summary>
        /// Parsed reply of the latest AcessarApi or AcessarApiX call; the wrapper methods read its
        /// fields right after that call returns.
        /// </summary>
        public static retorno dados;

        /// <summary>
        /// The single alert built and shown by Alerta; both fields are replaced on each call and
        /// cleared when OK is pressed.
        /// </summary>
        public static AlertDialog.Builder alerta = null;
        public static Dialog dialogo = null;

        public static string modo = "";
        public static string unidade = "";
        public static string servidor = "";
        public static string slocal = "";
        public static string sexterno = "";
        /// <summary>
        /// When true, PegarIPServidor returns `sexterno` without asking the DDNS service.
        /// </summary>
        public static bool   eexterno = false; 
        /// <summary>
        /// Sent as the "nomebd" field of every command, trimmed.
        /// </summary>
        public static string nomebd = "";
        /// <summary>
        /// Outcome of the latest AcessarApiX call started by ExecutarApi, LerApi or TransacaoApi,
        /// assigned inside the task they wait on.
        /// </summary>
        public static bool result = false;
        /// <summary>
        /// Filled by AcessarApiX with the server's status description when the HTTP status is above
        /// 250; `erro` is not set in that case.
        /// </summary>
        public static string retorno = "";
        //
        //  PARA A API
        // 
        public static bool apiready = false;
        //
        public static long CompanyId = 0;
        
        public static long clisel = 0;
        public static string clinome = "";
        
        public static long funsel = 0;
        public static string funnome = "";

        public static long prosel = 0;
        public static string pronome = "";

        /// <summary>
        /// True when double.Parse accepts the text under the current culture; "12,5" or "12.5" may
        /// pass or fail depending on that culture, and null or "abc" throw and give false.
        /// </summary>
        public static bool ENumerico(string text)
        {
            try
            {
                double z = double.Parse(text);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Dismisses and disposes any alert still open, then shows a new one with a single OK
        /// button. Exceptions are stored in `erro` rather than raised, so a bad context just leaves
        /// no dialog.
        /// </summary>
        public static void Alerta(Context contexto, string msg)
        {
            try
            {
                if (dialogo != null)
                {
                    dialogo.Dismiss();
                    dialogo.Dispose();
                    dialogo = null;
                }
                if (alerta != null)
                {
                    alerta.Dispose();
                    alerta = null;
                }
                GC.Collect();

                alerta = new AlertDialog.Builder(contexto);
                alerta.SetTitle("AVISO!!");
                alerta.SetMessage(msg);
                // The OK handler disposes and clears both static fields, so the next Alerta call
                // starts from null.
                alerta.SetPositiveButton(" OK ", (senderAlert, args) =>
                {
                    dialogo.Dispose();
                    dialogo = null;
                    alerta.Dispose();
                    alerta = null;
                    GC.Collect();
                    return;
                });
                dialogo = alerta.Create();
                dialogo.Show();
            }
            catch (Exception e)
            {
                erro = e.Message;
            }
        }

        /// <summary>
        /// Posts with HttpClient and a 30-second timeout, blocking on .Result. The body is
        /// deserialized into `dados` whatever the HTTP status, so false means only that an
        /// exception occurred.
        /// </summary>
        public static async Task<bool> AcessarApi(string envio,int espera)
        {
            StringContent q;
            string      url = "";

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                var     handler = new HttpClient();

                handler.Timeout = new TimeSpan(0, 0, 30);
                q = new StringContent(envio, Encoding.UTF8, "application/json");

                url = "http://" + servidor + ":63313/api/geral";
                var response = handler.PostAsync(url, q).Result;

                url = response.Content.ReadAsStringAsync().Result;
                handler.Dispose();
                dados = JsonConvert.DeserializeObject<retorno>(url);
                return true;
            }
            catch (Exception e)
            {
                erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Posts the JSON synchronously with HttpWebRequest, using `espera` as the timeout in
        /// milliseconds. On success the body is parsed into `dados` and true is returned. Non-ASCII
        /// characters in `envio` cannot be sent as such, but the query itself travels as Base64.
        /// </summary>
        public static async Task<bool> AcessarApiX(string envio,int espera)
        {
            string      url;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                url = "http://" + servidor + ":63313/api/geral";
                HttpWebRequest request = null;

                request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = "application/json";
                request.Accept      = "application/json";
                request.Method      = "POST";
                request.Timeout     = espera;

                // ContentLength must equal the byte count written to the stream, so it is taken
                // from the encoded array, not from the string length.
                var data = Encoding.ASCII.GetBytes(envio);
                request.ContentLength = data.Length;

                using (var stream = request.GetRequestStream()) 
                {
                    stream.Write(data, 0, data.Length);
                }
                var response        = (HttpWebResponse)request.GetResponse();
                var responsestatus  = response.StatusCode;
                var responses       = new StreamReader(response.GetResponseStream());
                //
                if ((int)responsestatus > 250)
                {
                    retorno = "Resposta servidor: " + response.StatusDescription.Trim();
                    response.Close();
                    //
                    return false;
                }
                url              = responses.ReadToEnd();
                response.Close();
                dados            = JsonConvert.DeserializeObject<retorno>(url);

                return true;
            }
            catch (Exception e)
            {
                erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Resolves the server address in this order: the external address when `eexterno` is set,
        /// `servidor` when `unidade` is blank, otherwise a DDNS lookup. On failure it returns ""
        /// with `erro` set.
        /// </summary>
        public static string PegarIPServidor()
        {
            string      qry;
            string      url;

            try
            {
                if (eexterno)
                {
                    return sexterno;
                }
                if (unidade.Trim()=="")
                {
                    return servidor;
                }
                // For unidade " 12 " this gives "operacao=LER&codigo=12&ip=&refresh=", appended to
                // publico.siteddns.
                qry   = "operacao=LER&codigo=" + unidade.Trim() + "&ip=&refresh=";
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                var         handler = new HttpClient();
                var         response = handler.GetAsync(publico.siteddns + qry).Result;
                url         = response.Content.ReadAsStringAsync().Result;
                handler.Dispose();
                retornoddns rddns;

                rddns = JsonConvert.DeserializeObject<retornoddns>(url);
                // A reply lacking the "erro" key leaves ErrorMessage null; Trim then throws, and
                // the catch block returns "".
                if (rddns.ErrorMessage.Trim()!="")
                {
                    erro    = "Erro: " + rddns.ErrorMessage.Trim();
                    return "";
                }
                return rddns.resultado.Trim();
            }
            catch (Exception e)
            {
                erro = e.Message;
                return "";
            }
        }
        /// <summary>
        /// Sends a CONECTADO probe whose command is "nada" in Base64, with a 2-second request
        /// timeout. It waits at most 30 seconds for the task. It returns true only when the reply's
        /// msg is exactly CONECTADO after trimming.
        /// </summary>
        public static bool VerificarServico()
        {
            string comando = "{ \"tipo\" : \"CONECTADO\", \"comando\" : \"" + TextoTo64("nada") + "\", \"nomebd\" : \"" + nomebd.Trim() + "\" }";
            bool retorno2 = false;

            try
            {
                var result1 = Task.Run(async () => { retorno2 = await AcessarApiX(comando, 2000); });
                // If the wait times out, `retorno2` is still false and the method returns false
                // without setting `erro`.
                result1.Wait(30000);
                if (retorno2)
                {
                    if (dados.StatusMessage.Trim() != "CONECTADO")
                    {
                        erro = dados.StatusMessage.Trim();
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs a statement through an EXECUTAR command with a 10-second timeout. Success needs
        /// both a completed request and an empty "erro" field in the reply. This method sets
        /// `apiready`, which TransacaoApi requires.
        /// </summary>
        public static bool ExecutarApi(string query)
        {
            string comando = "";

            apiready = true;
            if (apiready)
            {
                comando = "{ \"tipo\" : \"EXECUTAR\", \"comando\" : \"" + TextoTo64(query) + "\", \"nomebd\" : \"" + nomebd.Trim() + "\" }";
                // sem reenvio: o comando pode ter sido executado sem resposta
                var tarefa = Task.Run(async () => { return result = await AcessarApiX(comando, 10000); });
                tarefa.Wait();
                if (!result)
                {
                    erro = "Exportar Clientes(1): Erro api...";
                    return false;
                }
                if (dados.ErrorMessage.Trim() != "")
                {
                    erro = "Exportar Clientes(1): API: " + dados.ErrorMessage;
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends a LERDADOS command and returns the result as a DataTable, or null with `erro` set.
        /// It needs a completed request, an empty "erro" field and XML that MontarTabela can load.
        /// </summary>
        public static DataTable LerApi(string query)
        {
            DataTable Tsim = null;
            string comando = "";
            int conta = 0;

            apiready = true;
            if (apiready)
            {
                comando = "{ \"tipo\" : \"LERDADOS\", \"comando\" : \"" + TextoTo64(query) + "\", \"nomebd\" : \"" + nomebd.Trim() + "\" }";
                // `conta` goes 0, 1, 2, 3 across failures and the check happens before the
                // increment, so up to four attempts are made before giving up.
                for (; ; )
                {
                    var tarefa = Task.Run(async () => { return result = await AcessarApiX(comando, 10000); });
                    tarefa.Wait();
                    if (result)
                    {
                        break;
                    }
                    if (conta >= 3)
                    {
                        erro = "Importar Alternativas: Erro api...";
                        return null;
                    }
                    conta++;
                }
                if (dados.ErrorMessage.Trim() != "")
                {
                    erro = "Importar Alternativas: API: " + dados.ErrorMessage;
                    return null;
                }

                // Both reply fields are Base64; a field that fails to decode becomes "", and
                // MontarTabela then fails and returns null.
                Tsim = MontarTabela(TextoFrom64(dados.SchemaXml),TextoFrom64(dados.DataXml));
                if (Tsim == null)
                {
                    erro = "Importar Alternativas: " + erro;
                    return null;
                }
                GC.Collect();
                return Tsim;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the XSD first so the table has its columns and types, then loads the rows from the
        /// XML into them. Any parse failure returns null with the exception message in `erro`,
        /// which LerApi then prefixes.
        /// </summary>
        public static DataTable MontarTabela(string xsd,string xml)
        {
            DataTable tab = null;

            try
            {
                tab = new DataTable();
                //
                TextReader sreader = new StringReader(xsd);
                tab.ReadXmlSchema(sreader);
                sreader = new StringReader(xml);
                tab.ReadXml(sreader);
                sreader.Dispose();
                return tab;
            }
            catch (Exception e)
            {
                erro = e.Message;
                return null;
            }

        }
        
        /// <summary>
        /// Sends a batch as one TRANSACAO command with a 30-second timeout. It does not set
        /// `apiready` itself, so it returns false until ExecutarApi or LerApi has run at least
        /// once.
        /// </summary>
        public static bool TransacaoApi(string comandos)
        {
            string comando = "";

            if (apiready)
            {
                comando = "{ \"tipo\" : \"TRANSACAO\", \"comando\" : \"" + TextoTo64(comandos) + "\", \"nomebd\" : \"" + nomebd.Trim() + "\" }";
                var tarefa = Task.Run(async () => { return result = await AcessarApiX(comando, 30000); });
                tarefa.Wait();
                if (!result)
                {
                    erro = "Transacao: Erro api...";
                    return false;
                }
                if (dados.ErrorMessage.Trim() != "")
                {
                    erro = "Transacao: API: " + dados.ErrorMessage;
                    return false;
                }
                GC.Collect();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the text through a StreamWriter (UTF-8, no byte-order mark) into memory and
        /// Base64-encodes the bytes; "nada" becomes "bmFkYQ==". A null text writes nothing and
        /// yields "".
        /// </summary>
        public static string TextoTo64(string texto)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter sw = new StreamWriter(ms);
            string sretorno;
            try
            {
                sw.Write(texto);
                sw.Flush();
                byte[] arrbyte = ms.ToArray();
                sretorno = Convert.ToBase64String(arrbyte);

                return sretorno;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return "";
            }
        }
        
        /// <summary>
        /// Reverses TextoTo64. Text that is not valid Base64, or null, is logged to the console and
        /// gives "", which callers cannot tell apart from empty content.
        /// </summary>
        public static string TextoFrom64(string texto)
        {
            MemoryStream ms = new MemoryStream();
            StreamReader sw = new StreamReader(ms);
            string sretorno;
            try
            {
                byte[] arrbyte = Convert.FromBase64String(texto);
                ms = new MemoryStream(arrbyte);
                sw = new StreamReader(ms);
                sretorno = sw.ReadToEnd();

                return sretorno;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return "";
            }
        }


    }        
    /// <summary>
    /// Shape of the API reply: "msg" carries the status checked by VerificarServico, "erro" a
    /// server error, and "xsd" and "xml" the Base64 schema and rows read by LerApi.
    /// </summary>
    public class retorno
    {
        [JsonProperty("msg")]
        public string StatusMessage { get; set; }
        [JsonProperty("erro")]
        public string ErrorMessage { get; set; }
        //
        [JsonProperty("xsd")]
        public string SchemaXml { get; set; }
        [JsonProperty("xml")]
        public string DataXml { get; set; }
    }

    /// <summary>
    /// DDNS reply; "resultado" maps by property name and holds the address PegarIPServidor returns
    /// after trimming.
    /// </summary>
    public   class          retornoddns
    {
        public string resultado { get; set; }
        [JsonProperty("erro")]
        public string ErrorMessage { get; set; }
    }
    /// <summary>
    /// Direct MySQL access through one shared connection, adapter and command, plus text encoding
    /// helpers.
    /// </summary>
    public static class publico
    {

        public static MySql.Data.MySqlClient.MySqlConnection Connection;
        public static MySql.Data.MySqlClient.MySqlDataAdapter Adapter;
        public static MySql.Data.MySqlClient.MySqlCommand Command;
        public static string versao = "1.3"; //ARMAZENA A VERSÃO INICIAL DO PROGRAMA DESKTOP(client)
        public static string ConnectionString =
          "Server=db.example;Database=appman;Uid=root;Password=YOUR_DB_PASSWORD;Port=3306;Keepalive=15;Connection Timeout=120;";
        public static string sitecentral = "http://servidor.example:63199/api?operacao=L&dados=";
        /// <summary>
        /// Ends with "?" so PegarIPServidor can append its query string directly.
        /// </summary>
        public static string siteddns = "https://ddns.example/ws/localddns.php?";
        public static string lstError = "";
        public static string unidade = "";
        public static long ultimoLido;

        public static string nomepdf = "";
        public static string htmldoc = "";
        /// <summary>
        /// Closes and disposes any previous connection before opening a new one from
        /// ConnectionString. On the first call Connection is null, and the exception from Close is
        /// deliberately swallowed.
        /// </summary>
        public static bool AbrirConexao()
        {
            try
            {
                Connection.Close();
                Connection.Dispose();
            }
            catch (Exception)
            { }

            try
            {
                Connection = new MySql.Data.MySqlClient.MySqlConnection(ConnectionString);
                Connection.Open();
            }
            catch (Exception x)
            {
                lstError = x.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reopens the connection and fills a new table from the query. On any failure `pTab` is
        /// set to null and `lstError` holds the exception text followed by the query.
        /// </summary>
        public static bool LerDados(string pQry, ref DataTable pTab)
        {

            if (!AbrirConexao())
            {
                pTab = null;
                return false;

            }

            try
            {
                Adapter = new MySql.Data.MySqlClient.MySqlDataAdapter(pQry, Connection);
                pTab = new DataTable();
                Adapter.Fill(pTab);
                Adapter.Dispose();
                return true;
            }
            catch (Exception x)
            {
                lstError = x + "  -  " + pQry;
                pTab = null;
                return false;
            }
        }

        /// <summary>
        /// Reopens the connection and runs a non-query with the given parameters. With no
        /// parameters, `parametros` is an empty array and AddRange adds nothing.
        /// </summary>
        public static bool ExecutarCMD(string pQry, params MySql.Data.MySqlClient.MySqlParameter[] parametros)
        {
            if (!AbrirConexao())
            {
                return false;
            }

            try
            {
                Command = new MySql.Data.MySqlClient.MySqlCommand(pQry, Connection);
                Command.Parameters.AddRange(parametros);
                Command.ExecuteNonQuery();
                Command.Dispose();
                return true;
            }
            catch (Exception x)
            {
                lstError = x + "  -  " + pQry;
                return false;
            }
        }
        public static XmlDocument lista = new XmlDocument();

        /// <summary>
        /// Same Base64 conversion as ApiGateway.TextoTo64: UTF-8 bytes, "" for null text.
        /// </summary>
        public static string TextoTo64(string texto)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter sw = new StreamWriter(ms);
            string sretorno;
            try
            {
                sw.Write(texto);
                sw.Flush();
                byte[] arrbyte = ms.ToArray();
                sretorno = Convert.ToBase64String(arrbyte);

                return sretorno;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return "";
            }
        }
        /// <summary>
        /// Same decoding as ApiGateway.TextoFrom64; invalid input is logged and gives "".
        /// </summary>
        public static string TextoFrom64(string texto)
        {
            MemoryStream ms = new MemoryStream();
            StreamReader sw = new StreamReader(ms);
            string sretorno;
            try
            {
                byte[] arrbyte = Convert.FromBase64String(texto);
                ms = new MemoryStream(arrbyte);
                sw = new StreamReader(ms);
                sretorno = sw.ReadToEnd();

                return sretorno;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return "";
            }
        }
        /// <summary>
        /// Does not encode; it only swaps the Base64 characters "+", "/" and "=" for ".", "_" and
        /// ",", so "a+b/c=" becomes "a.b_c,". A null text makes Replace throw, and the catch
        /// returns "".
        /// </summary>
        public static string EncodeBase64(string texto)
        {
            string codigo = "";

            try
            {
                codigo = texto;
                codigo = codigo.Replace('+', '.');
                codigo = codigo.Replace('/', '_');
                codigo = codigo.Replace('=', ',');
                return codigo;
            }
            catch (Exception e)
            {
                return "";
            }
        }
        /// <summary>
        /// Undoes EncodeBase64, so "a.b_c," becomes "a+b/c=". Base64 text never contains ".", "_"
        /// or ",", so a round trip through both methods restores the input exactly.
        /// </summary>
        public static string DecodeBase64(string texto)
        {
            string codigo = "";

            try
            {
                codigo = texto;
                codigo = codigo.Replace('.', '+');
                codigo = codigo.Replace('_', '/');
                codigo = codigo.Replace(',', '=');

                return codigo;
            }
            catch (Exception e)
            {
                return "";
            }
        }
    }
}
