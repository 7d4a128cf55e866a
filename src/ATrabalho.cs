using Android.App;

namespace BrileNex
{
    [Activity(Label = "ATrabalho")]
    public class ATrabalho : Activity
    {
    }
}
