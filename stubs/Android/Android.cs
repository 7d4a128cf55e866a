// Stand-in of Mono.Android (Android's framework for Xamarin) and of the support library's
// NotificationCompat: only the members that BrileNex calls, under Android's own names.
// What they show and start is done by the console device in Dispositivo.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Activity : Context
    {
        internal Activity chamador;
        internal int codigo = -1;
        internal Result resultado = Result.Canceled;
        internal Intent dados;
        internal View raiz;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        internal void Criar() => OnCreate(null);
        internal void Resultado() => chamador.OnActivityResult(codigo, resultado, dados);

        public void SetContentView(int layoutResID) => raiz = Dispositivo.Inflar(this, layoutResID);
        public T FindViewById<T>(int id) where T : View => raiz?.FindViewById<T>(id);
        public void StartActivity(Intent intent) => Dispositivo.Iniciar(this, intent, -1);
        public void StartActivityForResult(Intent intent, int requestCode) => Dispositivo.Iniciar(this, intent, requestCode);
        public void SetResult(Result resultCode, Intent data = null) { resultado = resultCode; dados = data; }
        public void Finish() => Dispositivo.Terminar(this);
        public void FinishAffinity() => Dispositivo.TerminarTodas(this);
        public virtual void OnBackPressed() => Finish();
        /// <summary>
        /// Runs the action at once on the calling thread while holding the device lock; Android
        /// instead posts it to the UI thread when called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action) { lock (Dispositivo.Ui) action(); }
    }

    public class Dialog : IDisposable
    {
        internal string texto;
        internal Context contexto;
        internal EventHandler<DialogClickEventArgs> positivo;
        public void Show() => Dispositivo.Mostrar(contexto, "Dialogo: " + texto, this);
        public void Dismiss() { lock (Dispositivo.Ui) Dispositivo.dialogos.Remove(this); }
        // Releases the managed peer only: the dialog stays on the screen, as on Android.
        public void Dispose() { }
    }

    public class AlertDialog : Dialog
    {
        public class Builder : IDisposable
        {
            readonly AlertDialog d = new AlertDialog();
            string titulo, mensagem;
            public Builder(Context context) { d.contexto = context; }
            public Builder SetTitle(string title) { titulo = title; return this; }
            public Builder SetMessage(string message) { mensagem = message; return this; }
            /// <summary>
            /// This stub drops the button text, and Create joins title and message into one line;
            /// Android shows them apart, with a labelled button.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                d.positivo = handler;
                return this;
            }
            public AlertDialog Create() { d.texto = titulo + " " + mensagem; return d; }
            public void Dispose() { }
        }
    }

    public enum AlarmType { RtcWakeup = 0 }

    public class AlarmManager
    {
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
            => Dispositivo.Alarme(operation, triggerAtMillis - DateTimeOffset.Now.ToUnixTimeMilliseconds(), intervalMillis);
    }

    [Flags] public enum PendingIntentFlags { OneShot = 1073741824 }

    public class PendingIntent
    {
        internal Context contexto;
        internal Intent intent;
        /// <summary>
        /// The request code and flags are ignored here, so OneShot has no effect; on Android it
        /// lets the intent be sent only once.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
            => new PendingIntent { contexto = context, intent = intent };
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
            => new PendingIntent { contexto = context, intent = intent };
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel
    {
        internal string id, nome;
        public NotificationChannel(string id, string name, NotificationImportance importance) { this.id = id; nome = name; }
        public string Description { get; set; }
    }

    public class NotificationManager
    {
        internal Context contexto;
        public void CreateNotificationChannel(NotificationChannel channel)
            => Dispositivo.Mostrar(contexto, "Canal: " + channel.id + " " + channel.nome);
    }

    public class Notification
    {
        internal string texto;
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";
        internal int geracao = Dispositivo.geracao;
        /// <summary>
        /// Any name other than AlarmService gives a new NotificationManager here; Android gives
        /// null for an unknown service name.
        /// </summary>
        public object GetSystemService(string name)
            => name == AlarmService ? new AlarmManager() : (object)new NotificationManager { contexto = this };
    }

    [Flags] public enum ActivityFlags { ClearTop = 67108864 }

    public class Intent
    {
        internal Type tipo;
        public Intent(Context packageContext, Type type) { tipo = type; }
        /// <summary>
        /// Flags are ignored here, so ClearTop removes nothing from the stack; on Android it
        /// finishes the activities above the target.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;
    }

    public class DialogClickEventArgs : EventArgs { }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        void Apply();
        bool Commit();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }
}

namespace Android.OS
{
    public class Bundle { }
    public enum BuildVersionCodes { O = 26 }
    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This stub always reports API 26, whatever the host.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.O;
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Dispositivo.Preferencias();
    }
}

namespace Android.Views
{
    public class View
    {
        internal int id;
        internal string nome;
        internal readonly List<View> filhos = new List<View>();
        public event EventHandler Click;
        internal void Clicar() => Click?.Invoke(this, EventArgs.Empty);
        internal View Achar(Func<View, bool> f) => f(this) ? this : filhos.Select(c => c.Achar(f)).FirstOrDefault(v => v != null);
        public T FindViewById<T>(int id) where T : View => (T)Achar(v => v.id == id);
    }

    public class ViewGroup : View { }

    public class LayoutInflater
    {
        Context contexto;
        public static LayoutInflater FromContext(Context context) => new LayoutInflater { contexto = context };
        /// <summary>
        /// root and attachToRoot are ignored, so the view is never attached, unlike on Android when
        /// attachToRoot is true.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Dispositivo.Inflar(contexto, resource);
    }
}

namespace Android.Widget
{
    public class LinearLayout : ViewGroup { }

    public class TextView : View
    {
        public string Text { get; set; }
    }

    public class Button : TextView { }

    public class EditText : TextView { }

    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Position = position; }
            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        public BaseAdapter Adapter { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        internal void Item(int n) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, null, n, n));
    }

    public abstract class BaseAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        Context contexto;
        string texto;
        /// <summary>
        /// The duration is ignored here; on Android it sets how long the toast stays visible.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
            => new Toast { contexto = context, texto = text };
        public void Show() => Dispositivo.Mostrar(contexto, "Toast: " + texto);
    }
}

namespace Android.Support.V4.App
{
    using Android.App;

    public class NotificationCompat
    {
        public class Builder
        {
            readonly Notification n = new Notification();
            string titulo;
            public Builder(Context context, string channelId) { }
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetContentTitle(string title) { titulo = title; return this; }
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentText(string text) { n.texto = text; return this; }
            public Notification Build() { n.texto = titulo + ": " + n.texto; return n; }
        }
    }

    public class NotificationManagerCompat
    {
        Context contexto;
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat { contexto = context };
        /// <summary>
        /// The id is ignored, so a second Notify with the same id prints again instead of replacing
        /// the earlier notification as Android does.
        /// </summary>
        public void Notify(int id, Notification notification) => Dispositivo.Mostrar(contexto, "Notificacao: " + notification.texto);
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public static Color Black => new Color();
    }

    public class Typeface
    {
        public static Typeface Default = new Typeface(), DefaultBold = new Typeface();
    }

    public class Paint
    {
        public Color Color { get; set; }
        public float TextSize { get; set; }
        public Typeface SetTypeface(Typeface typeface) => typeface;
        // Half the text size a character: what a real font's metrics would give, roughly.
        public float MeasureText(string text) => text.Length * TextSize / 2;
    }

    public class Canvas
    {
        public readonly List<string> Desenhado = new List<string>();
        public void DrawText(string text, float x, float y, Paint paint) => Desenhado.Add(x + "," + y + ":" + text);
    }
}

// Namespaces the files import but use nothing from: one type of Android's name each.
namespace Android.Graphics.Pdf { public class PdfDocument { } }
namespace Android.Net.Wifi { public class WifiManager { } }
namespace Android.Runtime { public class JNIEnv { } }
namespace Android.Util { public class Log { } }
namespace Android.Provider { public class Settings { } }
namespace Android.Database { public interface ICursor { } }
namespace Android.Content.Res { public class Resources { } }
namespace Android.Views.InputMethods { public class InputMethodManager { } }
namespace Android.Locations { public class LocationManager { } }
namespace Android.Telephony { public class TelephonyManager { } }
