/*
 * Event payloads: the text entered in the code dialog, and a barcode row's position with its
 * barcode.
 */
namespace TaldeLio.Android.Events
{
    public class DialogCodeEventArgs
    {
        public string ReturnValue
        {
            get;
            set;
        }
    }

    public class ListChangedEventArgs
    {
        public int Position { get; set; }
        public Core.Model.Barcode Barcode { get; set; }
    }
}
