using Paroxe.PdfRenderer.Internal.Viewer;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

namespace Paroxe.PdfRenderer.Examples
{
    // Display the persistent data path to help developer access files at runtime using Microsoft UWP.
    public class ShowPersistentData : UIBehaviour
    {
   
        [SerializeField]
        private Text m_Notice;

        protected override void Start()
        {
            base.Start();
            // Appends the path to the text set in the editor, separated by one space.
            m_Notice.text = m_Notice.text + " " + Application.persistentDataPath;
        }
   
    }
}
