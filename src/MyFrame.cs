using Microsoft.Phone.Controls;

namespace SoldaFen
{
    /// <summary>
    /// The app's root frame, which App creates and shows once the first page is ready.
    /// </summary>
    public class MyFrame : PhoneApplicationFrame
    {
    }
}
