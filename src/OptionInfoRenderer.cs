/*
 * Shows one name and value-range pair in the option info list, and destroys its own object when
 * the list is cleared.
 */
using UnityEngine;

public class OptionInfoRenderer : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel optionLabel;

    public void SetData (string name, string option)
    {
        nameLabel.text = name;
        optionLabel.text = option;
    }

    public void Dispose()
    {
        Destroy(gameObject);
    }
}
