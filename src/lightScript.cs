using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class lightScript : MonoBehaviour
{
    bool Impact;
    public float Sqr;
    void Start()
    {
        Impact = true;
        this.gameObject.GetComponent<Light>().intensity = 7;
        // Signed square of the starting intensity: 7 gives 49.
        Sqr = this.gameObject.GetComponent<Light>().intensity * this.gameObject.GetComponent<Light>().intensity * (this.gameObject.GetComponent<Light>().intensity < 0 ? -1 : 1);
    }

    // Update is called once per frame
    void Update()
    {
        if (Impact == true)
        {
            // At 60 frames per second this removes 60 × 49 × 0.0001 = 0.294 per frame.
            this.gameObject.GetComponent<Light>().intensity -= 1f / Time.deltaTime * Sqr * 0.0001f;
            if (this.gameObject.GetComponent<Light>().intensity <= 0)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
