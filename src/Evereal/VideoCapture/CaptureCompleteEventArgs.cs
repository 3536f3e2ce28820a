/*
 * Event data that hands a finished capture's save path to handlers; only subclasses can reassign
 * it after construction.
 */
using System;


namespace Evereal.VideoCapture
{
    public class CaptureCompleteEventArgs : EventArgs
    {
        private string savePath;

        public CaptureCompleteEventArgs(string s)
        {
            savePath = s;
        }

        public string SavePath
        {
            get { return savePath; }
            protected set { savePath = value; }
        }
    }
}
