// Stand-in of an Android device for BrileNex: keeps the activity stack, inflates
// Resources/layout, keeps the shared preferences in a file, prints toasts, dialogs and
// notifications, delivers alarms, and runs the console: tap ID, type ID TEXT, item ID N,
// ok, back, wait SECONDS, printing the top screen after each. Tests call the same methods.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static class Dispositivo
    {
        public static readonly object Ui = new object();
        public static string ArquivoPreferencias = "preferencias.txt";
        // Toasts, dialogs and notifications shown since the start.
        public static readonly List<string> Saida = new List<string>();
        internal static int geracao;
        internal static readonly List<Dialog> dialogos = new List<Dialog>();
        static readonly List<Activity> pilha = new List<Activity>();
        static readonly List<Timer> alarmes = new List<Timer>();
        static Prefs prefs;

        public static Activity Topo { get { lock (Ui) return pilha.LastOrDefault(); } }

        // A start of the app, as a new process: what an earlier start left running shows nothing more.
        public static void Iniciar<T>() where T : Activity
        {
            lock (Ui)
            {
                geracao++;
                pilha.Clear();
                Saida.Clear();
                dialogos.Clear();
                prefs = null;
                alarmes.ForEach(a => a.Dispose());
                alarmes.Clear();
                Iniciar(null, new Intent(null, typeof(T)), -1);
            }
        }

        public static void Executar<T>(TextReader entrada) where T : Activity
        {
            Iniciar<T>();
            Console.WriteLine(Tela());
            string linha;
            while (Topo != null && (linha = entrada.ReadLine()) != null)
            {
                try { Console.WriteLine(Comando(linha)); }
                catch (Exception e) { Console.WriteLine("erro: " + e.Message); }
            }
        }

        public static string Comando(string linha)
        {
            var p = linha.Trim().Split(new[] { ' ' }, 3);
            if (p[0] == "wait")
            {
                Thread.Sleep((int)(double.Parse(p[1], CultureInfo.InvariantCulture) * 1000));
                return Tela();
            }
            lock (Ui)
            {
                switch (p[0])
                {
                    case "tap": Vista(p[1]).Clicar(); break;
                    case "type": ((TextView)Vista(p[1])).Text = p.Length > 2 ? p[2] : ""; break;
                    case "item": ((ListView)Vista(p[1])).Item(int.Parse(p[2])); break;
                    case "ok":
                        var d = dialogos.LastOrDefault() ?? throw new InvalidOperationException("nenhum dialogo");
                        d.Dismiss();
                        d.positivo?.Invoke(d, new DialogClickEventArgs());
                        break;
                    case "back": Topo?.OnBackPressed(); break;
                    default: throw new ArgumentException("comando desconhecido: " + linha);
                }
                return Tela();
            }
        }

        public static string Tela()
        {
            lock (Ui)
            {
                var a = Topo;
                if (a == null) return "(nenhuma tela)";
                var sb = new StringBuilder("== " + a.GetType().Name + "\n");
                Escrever(a.raiz, sb);
                if (dialogos.Count > 0) sb.Append("[dialogo] " + dialogos.Last().texto + "\n");
                return sb.ToString();
            }
        }

        static void Escrever(View v, StringBuilder sb)
        {
            if (v == null) return;
            if (v.nome != null) sb.Append(v.nome + ": " + (v as TextView)?.Text + "\n");
            var l = v as ListView;
            for (int i = 0; l?.Adapter != null && i < l.Adapter.Count; i++)
            {
                var textos = new List<string>();
                Textos(l.Adapter.GetView(i, null, l), textos);
                sb.Append("  [" + i + "] " + string.Join(" | ", textos) + "\n");
            }
            foreach (var f in v.filhos) Escrever(f, sb);
        }

        static void Textos(View v, List<string> textos)
        {
            if (v is TextView t) textos.Add(t.Text);
            foreach (var f in v.filhos) Textos(f, textos);
        }

        static View Vista(string nome)
            => Topo?.raiz?.Achar(v => v.nome == nome) ?? throw new ArgumentException("sem vista " + nome);

        static bool Vivo(Context c) => c == null || c.geracao == geracao;

        internal static void Mostrar(Context c, string texto, Dialog d = null)
        {
            lock (Ui)
            {
                if (!Vivo(c)) return;
                if (d != null) dialogos.Add(d);
                Saida.Add(texto);
                Console.WriteLine(texto);
            }
        }

        internal static void Iniciar(Context de, Intent intent, int codigo)
        {
            lock (Ui)
            {
                if (!Vivo(de)) return;
                var a = (Activity)Activator.CreateInstance(intent.tipo);
                a.chamador = de as Activity;
                a.codigo = codigo;
                // OnCreate runs at once inside StartActivity, before the caller's code after that
                // call; Android creates the new activity later, after the caller's method returns.
                pilha.Add(a);
                a.Criar();
            }
        }

        internal static void Terminar(Activity a)
        {
            lock (Ui)
            {
                // OnActivityResult reaches the caller at once inside Finish; Android delivers it
                // later, before the caller resumes. No lifecycle step other than OnCreate and
                // OnActivityResult is ever called here.
                if (pilha.Remove(a) && a.codigo >= 0 && a.chamador != null) a.Resultado();
            }
        }

        internal static void TerminarTodas(Activity a)
        {
            lock (Ui) if (Vivo(a)) pilha.Clear();
        }

        internal static void Alarme(PendingIntent p, long inicio, long intervalo)
        {
            lock (Ui) alarmes.Add(new Timer(_ =>
            {
                lock (Ui)
                    if (Vivo(p.contexto))
                        ((BroadcastReceiver)Activator.CreateInstance(p.intent.tipo)).OnReceive(p.contexto, p.intent);
            }, null, Math.Max(0, inicio), intervalo));
        }

        // Resource.Layout's field of that value names Resources/layout/<name>.axml beside the build.
        internal static View Inflar(Context c, int layout)
        {
            var tipo = c.GetType();
            var nome = tipo.Assembly.GetType(tipo.Namespace + ".Resource+Layout").GetFields()
                .First(f => (int)f.GetValue(null) == layout).Name;
            var xml = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "layout", nome + ".axml"));
            return Criar(xml.Root, tipo.Assembly.GetType(tipo.Namespace + ".Resource+Id"));
        }

        static View Criar(XElement e, Type ids)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var v = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Android.Widget." + e.Name.LocalName));
            var id = (string)e.Attribute(android + "id");
            if (id != null)
            {
                v.nome = id.Substring(id.IndexOf('/') + 1);
                v.id = (int)ids.GetField(v.nome).GetValue(null);
            }
            if (v is TextView t) t.Text = (string)e.Attribute(android + "text") ?? "";
            v.filhos.AddRange(e.Elements().Select(f => Criar(f, ids)));
            return v;
        }

        internal static ISharedPreferences Preferencias()
        {
            lock (Ui) return prefs ?? (prefs = new Prefs());
        }

        // SharedPreferences in a file, "key=value" a line; edits count after Apply()/Commit().
        class Prefs : ISharedPreferences
        {
            readonly Dictionary<string, string> valores = new Dictionary<string, string>();

            public Prefs()
            {
                if (File.Exists(ArquivoPreferencias))
                    foreach (var l in File.ReadAllLines(ArquivoPreferencias))
                        valores[l.Substring(0, l.IndexOf('='))] = l.Substring(l.IndexOf('=') + 1);
            }

            public string GetString(string key, string defValue) => valores.TryGetValue(key, out var v) ? v : defValue;
            /// <summary>
            /// Every value is stored as text, so a string saved with PutString can be read as a
            /// boolean or an int; Android throws ClassCastException for a value saved under another
            /// type.
            /// </summary>
            public bool GetBoolean(string key, bool defValue) => bool.Parse(GetString(key, defValue.ToString()));
            public int GetInt(string key, int defValue) => int.Parse(GetString(key, defValue.ToString()));
            public ISharedPreferencesEditor Edit() => new Editor { prefs = this };

            class Editor : ISharedPreferencesEditor
            {
                internal Prefs prefs;
                readonly Dictionary<string, string> novos = new Dictionary<string, string>();
                public ISharedPreferencesEditor PutString(string key, string value) { novos[key] = value; return this; }
                public ISharedPreferencesEditor PutBoolean(string key, bool value) => PutString(key, value.ToString());
                public ISharedPreferencesEditor PutInt(string key, int value) => PutString(key, value.ToString());
                /// <summary>
                /// Apply writes the file at once, just like Commit; Android's Apply updates memory
                /// at once and writes to disk in the background.
                /// </summary>
                public void Apply() => Commit();
                public bool Commit()
                {
                    lock (prefs)
                    {
                        foreach (var n in novos) prefs.valores[n.Key] = n.Value;
                        novos.Clear();
                        File.WriteAllLines(ArquivoPreferencias, prefs.valores.Select(v => v.Key + "=" + v.Value));
                    }
                    return true;
                }
            }
        }
    }
}
