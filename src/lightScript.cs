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
            // Removes 49 × 0.36 = 17.64 a second of game time, 0.294 a frame at 60 frames per second.
            this.gameObject.GetComponent<Light>().intensity -= Time.deltaTime * Sqr * 0.36f;
            if (this.gameObject.GetComponent<Light>().intensity <= 0)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
