/*
 * Routes the two play buttons' presses and releases to the scene's game controller, and swaps the
 * buttons' sprites between two layouts. Start picks the controller component from the object
 * tagged GameController, based on the active scene's name. Update maps the F and J keys onto the
 * same B and A handlers for testing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class ButtonManager : MonoBehaviour {

    [HideInInspector]
    public GameController gameController;
    

    public PlayBtn mPlayBtnA;   //对应应用当前状态下的A按钮
    public PlayBtn mPlayBtnB;

    public Sprite mPlayButton_A_normal;
    public Sprite mPlayButton_A_Press;
    public Sprite mPlayButton_B_normal;
    public Sprite mPlayButton_B_Press;
   
    // Use this for initialization
    void Start () {

       
        // Scenes other than MainGame and Game_Novice only log an error and leave gameController
        // unassigned.
        GameObject controllerObj = GameObject.FindWithTag ("GameController");
        switch (SceneManager.GetActiveScene ().name) {
            case "MainGame":
                gameController = controllerObj.GetComponent<MainGameController> ();
                break;
            case "Game_Novice":
                gameController = controllerObj.GetComponent<NoviceGameController> ();
                break;
            default:
                Debug.LogError ("不能得到当前活跃场景");
                break;
        }

       

    }

    // 按键模拟测试用        
    void Update () {
            // The else-if chain handles at most one key event per frame and checks F before J. If
            // both keys go down in the same frame, only F's press is sent.
            if (Input.GetKeyDown (KeyCode.F)) {
                gameController.OnPlayBtnBPressed ();
            } else if (Input.GetKeyUp (KeyCode.F)) {
                gameController.OnPlayBtnBReleased ();
            } else if (Input.GetKeyDown (KeyCode.J)) {
                gameController.OnPlayBtnAPressed ();
            } else if (Input.GetKeyUp (KeyCode.J)) {
                gameController.OnPlayBtnAReleased ();
            }
        }

   
     /// <summary>
     /// Public handlers for the button events. Each one forwards to the controller method of the
     /// same name.
     /// </summary>
     public void OnPlayBtnAPressed () {
         
            gameController.OnPlayBtnAPressed ();
         
      }

    public void OnPlayBtnAReleased () {
        gameController.OnPlayBtnAReleased ();
    }

        public void OnPlayBtnBPressed () {
        gameController.OnPlayBtnBPressed ();
    }

    public void OnPlayBtnBReleased () {
        gameController.OnPlayBtnBReleased ();
    }

    /// <summary>
    /// State 0 gives A and B their own sprites, and state 1 swaps them so button A shows B's images
    /// and B shows A's. Any other value changes nothing. The displayed Image and the ETCButton
    /// normal and pressed sprites are set together.
    /// </summary>
    public void SetButtonABImage (int _state) {
            switch (_state) {
                case 0:

                mPlayBtnA.GetComponent<Image> ().sprite = this.mPlayButton_A_normal;
                mPlayBtnB.GetComponent<Image> ().sprite = this.mPlayButton_B_normal;

                mPlayBtnA.GetComponent<ETCButton> ().normalSprite = this.mPlayButton_A_normal;
                mPlayBtnA.GetComponent<ETCButton> ().pressedSprite = this.mPlayButton_A_Press;

                mPlayBtnB.GetComponent<ETCButton> ().normalSprite = this.mPlayButton_B_normal;
                mPlayBtnB.GetComponent<ETCButton> ().pressedSprite = this.mPlayButton_B_Press;
                   
                    break;
                case 1:

                mPlayBtnA.GetComponent<Image> ().sprite = this.mPlayButton_B_normal;
                mPlayBtnB.GetComponent<Image> ().sprite = this.mPlayButton_A_normal;

                mPlayBtnA.GetComponent<ETCButton> ().normalSprite = this.mPlayButton_B_normal;
                mPlayBtnA.GetComponent<ETCButton> ().pressedSprite = this.mPlayButton_B_Press;

                mPlayBtnB.GetComponent<ETCButton> ().normalSprite = this.mPlayButton_A_normal;
                mPlayBtnB.GetComponent<ETCButton> ().pressedSprite = this.mPlayButton_A_Press;
                break;
                default :
                  break;
            }
        }
      }
