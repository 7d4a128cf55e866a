using Android.App;

namespace BrileNex
{
    [Activity(Label = "ADatas")]
    public class ADatas : Activity
    {
    }
}
