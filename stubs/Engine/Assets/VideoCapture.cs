// Stands in for the asset-store screen recorder (namespace Evereal.VideoCapture). No video is encoded: the status
// goes CAPTURING after StartCapture, PROCESSING for one frame after StopCapture, then IDLE.
using UnityEngine;

namespace Evereal.VideoCapture
{
    public enum CaptureErrorCode { }

    public class VideoCapture : MonoBehaviour
    {
        public enum PROCESSING_STATUS { IDLE, CAPTURING, PROCESSING }

        public string saveFolder;
        public PROCESSING_STATUS status { get; private set; }
        bool processedOneFrame;

        public void StartCapture() => status = PROCESSING_STATUS.CAPTURING;

        public void StopCapture()
        {
            if (status != PROCESSING_STATUS.CAPTURING) return;
            status = PROCESSING_STATUS.PROCESSING;
            processedOneFrame = false;
        }

        void Update()
        {
            if (status != PROCESSING_STATUS.PROCESSING) return;
            if (processedOneFrame) status = PROCESSING_STATUS.IDLE;
            processedOneFrame = true;
        }
    }
}
