using Android.App;

namespace BrileNex
{
    [Activity(Label = "ASenha")]
    public class ASenha : Activity
    {
    }
}
