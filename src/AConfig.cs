using Android.App;

namespace BrileNex
{
    [Activity(Label = "AConfig")]
    public class AConfig : Activity
    {
    }
}
