using Android.App;

namespace BrileNex
{
    [Activity(Label = "aLiberacao")]
    public class aLiberacao : Activity
    {
    }
}
