/*
 * Holds the battle's hero buttons and opens or closes their panel by firing animator triggers from
 * one toggle button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Quanenex
{
public class SpawnerUI : BaseClass
{
    private void Start()
    {
        PanelButton.onClick.AddListener(OpenClosePanel);

    }

    public void OpenClosePanel()
    {
        // isOpen only tracks which trigger was last sent; the animator itself is not checked.
        if (!isOpen)
        {
            isOpen = true;
            PanelAnim.SetTrigger("Buka");
        }
        else
        {
            isOpen = false;
            PanelAnim.SetTrigger("Tutup");
        }
    }
	
	public Button PanelButton;
	public bool isOpen;
	public Animator PanelAnim;

	/// <summary>
	/// SpawnerManager fills these in team card order and hides the unused ones.
	/// </summary>
	public SpawnerButton[] heroButon;
}
}
