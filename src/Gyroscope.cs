/*
 * Builds an "R0:(x,y,z,w)" string from this object's rotation and passes it to the TestHome found
 * at start, and resets that rotation to identity through a timed coroutine that briefly shows an
 * animation.
 */
using UnityEngine;

public class Gyroscope : MonoBehaviour
{
    public Animator ricImage;
    TestHome TH;
    private Transform[] figli;
    public bool b, vr;
    bool r;

    void Start()
    {
        if (Input.gyro != null)
        {
            TH = FindObjectOfType<TestHome>();
            vr = false;
            Input.gyro.enabled = true;
            r = false;
        }
    }

    void SendRotation()
    {
        // Nothing is sent unless the public flag b is set.
        if (!b || Input.gyro == null)
            return;

        if (vr)
        {
            // With vr set, x, y and w are sent and z is always 0; replacing commas turns a
            // comma-decimal "0,5" into "0.5".
            float x = transform.rotation.x;
            float y = transform.rotation.y;
            float w = transform.rotation.w;

            // A rotation whose w and y are both zero sends nothing.
            if (w == 0 && y == 0)
                return;
            TH.InvioMessaggio("R0:(" + x.ToString().Replace(',', '.') + "," + y.ToString().Replace(',', '.') + "," + 0 + "," + w.ToString().Replace(',', '.')+")");
        }
        else
        {
            float y = transform.rotation.y;
            float w = transform.rotation.w;

            if (w == 0 && y == 0)
                return;
            TH.InvioMessaggio("R0:(" + 0 + "," + y.ToString().Replace(',', '.') + "," + 0 + "," + w.ToString().Replace(',', '.') + ")");
        }

    }
    private void Update()
    {
    }

    public void Ricentra()
    {
        StartCoroutine(Centra());
    }

    System.Collections.IEnumerator Centra()
    {
        if (!r)
        {
            ricImage.enabled = true;
            ricImage.Play("1");
            // The reset lands 0.3 s after the animation starts, and the animator is hidden 0.8 s
            // after that.
            yield return new WaitForSeconds(0.3f);
            transform.rotation = Quaternion.identity;
            yield return new WaitForSeconds(0.8f);
            ricImage.enabled = false;
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
            transform.rotation = Quaternion.identity;
        }
    }
}
