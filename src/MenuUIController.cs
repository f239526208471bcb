/*
 * Handles menu buttons by loading scenes and showing one panel at a time. Escape, delivered
 * through InputManager.OnEscape, closes the open panel. While a panel is open, scene loads and
 * requests to open another panel are ignored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Scrpts.Game_Level;
using Scrpts.UI;
public class MenuUIController : MonoBehaviour
{
    [SerializeField] GameObject activePanel;
    private void Awake()
    {
        // Clears any serialized panel so the menu starts with none open and scene loads are not
        // blocked.
        activePanel = null;
        InputManager.OnEscape += ClosePanel;
    }
    private void OnDestroy()
    {
        // Unsubscribing from the static event stops a destroyed controller from still being called
        // on Escape.
        InputManager.OnEscape -= ClosePanel;
    }
    private void Update()
    {
        
    }
   public void  ExitGame()
    {
        Application.Quit();
    }
    public void ContinueLastGame(int sceneBuildIndex)
    {
        OpenScene(sceneBuildIndex);
    }
    public void SartGame(int sceneBuildIndex)
    {
        // SartGame differs from ContinueLastGame only in zeroing LastLevel before the load.
        Player.Instance.Data.LastLevel = 0;
        OpenScene(sceneBuildIndex);
    }
    public void OpenScene(int sceneBuildIndex)
    {
        if (activePanel !=null)
        {
            // An open panel blocks scene loading until it is closed.
            return;
        }
        SceneManager.LoadSceneAsync(sceneBuildIndex);
    }
    public void OpenPanel(GameObject panel)
    {
        if (activePanel != null)
        {
            return;
        }
        activePanel = panel;
        activePanel.SetActive(true);
    }
    public void ClosePanel()
    {
        if (activePanel ==null)
        {
            return;
        }
        activePanel.SetActive(false);
        activePanel = null;
    }
}
