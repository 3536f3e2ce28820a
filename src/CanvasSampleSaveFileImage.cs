/*
 * Saves a fixed red PNG image to a path the user picks in a native save dialog. Awake builds a
 * 100×100 RGB24 texture, fills every pixel red, encodes it to PNG bytes and destroys the texture.
 * Only those bytes are kept. Each click therefore writes the same image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using SFB;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class CanvasSampleSaveFileImage : MonoBehaviour, IPointerDownHandler
{
    public Text output;

    private byte[] _textureBytes;

    void Awake()
    {
        // Create blank texture
        var texture = new Texture2D(100, 100, TextureFormat.RGB24, false);
        for (var x = 0; x < 100; x++)
        {
            for (var y = 0; y < 100; y++)
            {
                texture.SetPixel(x, y, Color.red);
            }
        }
        texture.Apply();
        // Generate png texture
        _textureBytes = texture.EncodeToPNG();
        Destroy(texture);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    void Start()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        var path = StandaloneFileBrowser.SaveFilePanel("Title", "", "sample", "png");
        // A null or empty path, as when the dialog returns nothing, skips the write.
        if (!string.IsNullOrEmpty(path))
        {
            File.WriteAllBytes(path, _textureBytes);
        }
    }
}
