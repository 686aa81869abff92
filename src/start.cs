/*
 * Clicking this object calls callJoker on the novel status manager with "wide/prologue".
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Novel;

public class start : MonoBehaviour
{
    private void Start()
    {
    }
    private void Update()
    {
    }
    /// <summary>
    /// Unity invokes this only when the pointer is pressed over this object's collider.
    /// </summary>
    private void OnMouseDown()
    {
        NovelSingleton.StatusManager.callJoker("wide/prologue", string.Empty);
    }
}
