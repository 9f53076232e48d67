/*
 * Keeps four integer counters for a connection (bytes sent, bytes received, send errors and
 * receive errors) and raises PropertyChanged each time a property is assigned. Reset zeroes the
 * fields directly and raises one notification named "Reset" rather than one per property.
 */
using System.ComponentModel;
using SYTARA.Mechatronik.Controls;

namespace SYTARA.Mechatronik.MagHystAPI
{
    public class ConnectionStatistics : INotifyPropertyChanged
    {
        private int sentBytes = 0;
        private int receivedBytes = 0;
        private int sendErrors = 0;
        private int recErrors = 0;
        public void Reset()
        {
            sentBytes = 0;
            receivedBytes = 0;
            sendErrors = 0;
            recErrors = 0;
            // The fields are written directly, so no per-property notifications fire here.
            // Listeners must treat the name "Reset" as a signal to re-read all four values.
            OnPropertyChanged("Reset");
        }
        public event PropertyChangedEventHandler PropertyChanged;
        [ReadOnly(true)]
        [DisplayNameLocalized("String277")]
        [Description("")]
        public int SentBytes
        {
            get { return sentBytes; }
            // The notification fires on every assignment, even when the new value equals the old
            // one.
            set { sentBytes = value; OnPropertyChanged("SentBytes"); }
        }
        [ReadOnly(true)]
        [DisplayName("String278")]
        [Description("")]
        public int ReceivedBytes
        {
            get { return receivedBytes; }
            set { receivedBytes = value; OnPropertyChanged("ReceivedBytes"); }
        }
        [ReadOnly(true)]
        [DisplayName("String278")]
        [Description("")]
        public int SendErrors
        {
            get { return sendErrors; }
            set { sendErrors = value; OnPropertyChanged("SendErrors"); }
        }

        [ReadOnly(true)]
        [DisplayName("String280")]
        [Description("")]
        public int RecErrors
        {
            get { return recErrors; }
            set { recErrors = value; OnPropertyChanged("RecErrors"); }
        }
        private void OnPropertyChanged(string propertyName)
        {
            // This skips raising the event when nothing has subscribed, because invoking a null
            // delegate would throw.
            if (PropertyChanged != null)
            {
                PropertyChangedEventArgs arg = new PropertyChangedEventArgs(propertyName);
                PropertyChanged(this, arg);
            }
        }
    }
}
