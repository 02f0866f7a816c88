using UnityEngine;
using TMPro;

/// <summary>
/// Holds player health in a static, so every script shares one value across objects.
/// </summary>
public class hpText : MonoBehaviour
{
    static public float hpValue = 100f;

    private TextMeshProUGUI value;

    public bool isFirstLevel;

    // Start is called before the first frame update
    void Start()
    {
        value = GetComponent<TextMeshProUGUI>();
        // The first level and debugging always start at full health; other levels restore the
        // saved count.
        if (isFirstLevel || PlayerManager.debugging)
        {
            hpValue = 100f;
            return;
        }

        hpValue = saveLoadStats.HPCount;
    }

    // Update is called once per frame
    void Update()
    {
        // The text is set before clamping, so for one frame it can show a value above 100 or below
        // 0.
        value.text = "+" + hpValue + "%";

        if (hpValue >= 100f)
        {
            hpValue = 100f;
        }
        if (hpValue <= 0)
        {
            hpValue = 0;
        }
    }
}
