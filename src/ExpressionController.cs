/*
 * Swaps the player's face texture for a set number of beats and then restores the normal face.
 * Awake builds one material and shares it across the idle, left-hit and right-hit renderers, so a
 * single SetTexture call changes the face on all three. SetExpression starts a coroutine that
 * reads the beat length from musicInterface, which must be assigned before the first call.
 */
using UnityEngine;
using System.Collections;

public class ExpressionController : MonoBehaviour {

    [Tooltip("player正常点头表情MeshRenderer")]
    public MeshRenderer playerIdleMaterial;   //player 正常点头表情人物贴图
    [Tooltip("player出左手表情MeshRenderer")]
    public MeshRenderer playerHitLeftMaterial;  //player左手击打表情贴图
    [Tooltip("player出右手表情MeshRenderer")]
    public MeshRenderer playerHitRightMaterial; //player右手击打表情贴图
    [HideInInspector]
    public IMusicInterface musicInterface;
    /// <summary>
    /// Created in Awake and owned by this component; OnDestroy frees it.
    /// </summary>
    private Material playerExpressionMaterial;
    private float OneBeatTime;
    #region player的表情
    [Tooltip("正常")]
    public Texture2D normal;   
    [Tooltip("惊讶")]
    public Texture2D surprised;
    [Tooltip("尴尬 囧")]
    public Texture2D Embarrassed;
    [Tooltip("大笑")]
    public Texture2D Laugh;
    [Tooltip("脸红")]
    public Texture2D blush;
    [Tooltip("贱笑")]
    public Texture2D Grin;
    #endregion

    void Awake()
    {
        playerExpressionMaterial = new Material(Shader.Find("Mobile/Effect/DoubleSide/Illumin-Alpha-Blended-DoubleSide"));//表情的脸
        playerExpressionMaterial.renderQueue = 3003;
        playerExpressionMaterial.name = "playerExpressionMaterial";
        playerIdleMaterial.material = playerExpressionMaterial;
        playerHitLeftMaterial.material = playerExpressionMaterial;
        playerHitRightMaterial.material = playerExpressionMaterial;
        playerExpressionMaterial.SetTexture("_MainTex", normal);
    }

    public void SetExpression(int CurrentExpression = 0, int ContinuedBet = 0)
    {
        StartCoroutine(IESetExpression(CurrentExpression, ContinuedBet));
    }

    IEnumerator IESetExpression(int CurrentExpression, int ContinuedBet)
    {
        Texture2D CurrentExpressiontex = null;
        // Codes 0 to 5 pick a face; any other code leaves the texture null until the revert.
        switch (CurrentExpression)
        {
            case 0:
                CurrentExpressiontex = normal;
                break;
            case 1:
                CurrentExpressiontex = blush;
                break;
            case 2:
                CurrentExpressiontex = Embarrassed;
                break;
            case 3:
                CurrentExpressiontex = surprised;
                break;
            case 4:
                CurrentExpressiontex = Grin;
                break;
            case 5:
                CurrentExpressiontex = Laugh;
                break;
        }
        playerExpressionMaterial.SetTexture("_MainTex", CurrentExpressiontex);
        OneBeatTime = musicInterface.GetBeatTime();
        // Hold time is the beat length times ContinuedBet; for example, a 0.5 s beat held for 4
        // beats lasts 2 s before the face reverts to normal.
        yield return new WaitForSeconds(OneBeatTime * ContinuedBet);
        playerExpressionMaterial.SetTexture("_MainTex", normal);
    }

    private void OnDestroy()
    {
        // A material made with new is not released along with the renderers, so it is destroyed
        // here.
        Destroy(playerExpressionMaterial);
    }

}
