/*
 * Keeps one persistent instance that hooks four named actions in the PlayerInput's current action
 * map and re-raises them as static events. Other scripts can then listen without a reference to
 * this object. OnEnable claims the instance, takes the PlayerInput from the same GameObject and
 * registers the handlers. OnDisable on the owning instance removes them and clears the slot. Mouse
 * wheel input is reduced to -1, 0 or 1.
 */
using UnityEngine;
using UnityEngine.InputSystem;
public class InputManager : MonoBehaviour
{
    #region Private Variables 
   public static InputManager Instance;
   

    InputAction escape;
    InputAction arrows;
    InputAction mouseWheel;
    InputAction delete;

    #endregion
    #region Public Variables
    public delegate void EscapeDelegate();
    public static event EscapeDelegate OnEscape;

    public delegate void ArrowsDelegate(Vector2 value);
    public static event ArrowsDelegate OnArrows;

    public delegate void MouseWheelDelegate(int value);
    public static event MouseWheelDelegate OnMouseWheel;

    public delegate void DeleteDelegate();
    public static event DeleteDelegate OnDelete;

    #endregion
    #region Unity API
    PlayerInput PlayerInput;

    void OnEnable()
    {
        // A second copy enabled while one is live destroys its own GameObject and returns before
        // registering any handlers.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        DontDestroyOnLoad(gameObject);

        if (PlayerInput == null)
        {
            PlayerInput = GetComponent<PlayerInput>();
        }

        RegisterEvents();
    }

    void OnDisable()
    {
        // Only the owning instance unregisters and clears Instance, so a destroyed duplicate
        // leaves the live one intact.
        if (Instance == this)
        {
            PlayerInput = null;

            UnregisterEvents();

            Instance = null;
        }
    }
    #endregion

    #region Input Actions

    void RegisterEvents()
    {
       // Actions are looked up by name. Escape fires on started, while the other three fire on
       // performed.
       escape =  PlayerInput.currentActionMap.FindAction("Escape");
        escape.started += Escape;

       arrows =  PlayerInput.currentActionMap.FindAction("Arrows");
        arrows.performed += Arrows;

        mouseWheel =  PlayerInput.currentActionMap.FindAction("Mouse Wheel");
        mouseWheel.performed += MouseWheel;

        delete = PlayerInput.currentActionMap.FindAction("Delete");
        delete.performed += Delete;
    }

    void UnregisterEvents()
    {
        // Each action is null-checked because it is only assigned once RegisterEvents has run.
        if (escape != null)
        {
            escape.started -= Escape;
        }

        if (arrows != null)
        {
            arrows.performed -= Arrows;
        }

        if (mouseWheel != null)
        {
            mouseWheel.performed -= MouseWheel;
        }

        if (delete != null)
        {
            delete.performed -= Delete;
        }
    }

    void Escape(InputAction.CallbackContext ctx)
    {
        OnEscape?.Invoke();
    }

    void Arrows(InputAction.CallbackContext ctx)
    {
        Vector2 value = ctx.ReadValue<Vector2>();

        OnArrows?.Invoke(value);
    }

    void MouseWheel(InputAction.CallbackContext ctx)
    {

        int value = 0;
        // For example, a scroll of (0, -120) sends -1, (0, 120) sends 1, and a zero y sends 0.
        if (ctx.ReadValue<Vector2>().y < 0)
        {
            value = -1;
        }
        else if(ctx.ReadValue<Vector2>().y > 0)
        {
            value = 1;

        }

        OnMouseWheel?.Invoke(value);
    }

    void Delete(InputAction.CallbackContext ctx)
    {
        OnDelete?.Invoke();
    }

    #endregion
}
