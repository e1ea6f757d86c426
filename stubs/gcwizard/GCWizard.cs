// Stand-in for the Get Connected wizard (GCWizard.exe), the host program that the UI starts beside itself
// (DevicePanel.StartGCWizard) to connect a new phone. It only shows a small window saying so; with the phone
// stand-in (stubs/phone), a phone is connected by adding its folder to the phones folder.
using System.Windows.Forms;

namespace GCWizard
{
    public static class Program
    {
        public static void Main()
        {
            MessageBox.Show("Connect your phone with its cable: with the phone stand-in, add its folder to the phones folder.",
                            "Get Connected");
        }
    }
}
