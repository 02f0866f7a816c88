using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the shared hp as an Image fill: 75 hp gives 0.75.
/// </summary>
public class healthBar : MonoBehaviour
{
    private Image barSprite;

    private void Awake()
    {
        barSprite = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        barSprite.fillAmount = hpText.hpValue / 100f;
    }
}
