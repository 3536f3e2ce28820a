/*
 * Event data carrying a CaptureErrorCode to handlers; it is fixed at construction and only
 * subclasses can replace it.
 */
using System;


namespace Evereal.VideoCapture
{
    public class CaptureErrorEventArgs : EventArgs
    {
        private CaptureErrorCode errorCode;

        public CaptureErrorEventArgs(CaptureErrorCode e)
        {
            errorCode = e;
        }

        public CaptureErrorCode ErrorCode
        {
            get { return errorCode; }
            protected set { errorCode = value; }
        }
    }
}
