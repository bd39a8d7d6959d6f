/*
 * Full-screen fade overlay driven by DOTween sequences on the panel's Image: ChangeColor tweens to
 * a given color and then runs a callback, while DarkLayer fades to black with a layer caption,
 * runs the callback at full black, waits, then fades out and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DarkPanel : MonoBehaviour
{
    public Text TextLayer;
    public float LayerInTime;
    public float LayerStayTime;
    public float LayerOutTime;
    
    private Image MaskImage;
    private CallBackFunction _callBackFunction;
    /// <summary>
    /// Transparent black, the start and end color of the DarkLayer fades.
    /// </summary>
    Color disColor = new Color(0,0,0,0);
    void Awake()
    {
        MaskImage = GetComponent<Image>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void ChangeColor(Color color, CallBackFunction callBackFunction, bool close = false)
    {
        TextLayer.gameObject.SetActive(false);
        _callBackFunction = callBackFunction;
        Sequence se = DOTween.Sequence();
        se.Append(MaskImage.DOColor(color, 1));
        se.AppendCallback(() =>
        {
            callBackFunction();
            if (close)
                gameObject.SetActive(false);
        });
    }
    
    public void DarkLayer(bool first,int LayerIndex, CallBackFunction callBackFunction)
    {
        gameObject.SetActive(true);
        TextLayer.text = "第" + LayerIndex + "层";
        TextLayer.color = disColor;
        float layerIn = LayerInTime;
        float layerStay = LayerStayTime;
        // The first call skips the fade-in and adds its time to the hold, keeping the total
        // length: with In 0.5 and Stay 1 it becomes 0 in and 1.5 hold.
        if (first)
        {
            layerIn = 0;
            layerStay = LayerStayTime + LayerInTime;
        }
        // Caption and mask use the same timings, so they appear and vanish together.
        Sequence seqText = DOTween.Sequence();
        seqText.Append(TextLayer.DOColor(Color.white, layerIn));
        seqText.AppendInterval(layerStay);
        seqText.Append(TextLayer.DOColor(disColor, LayerOutTime));
        TextLayer.gameObject.SetActive(true);
        Sequence se = DOTween.Sequence();
        se.Append(MaskImage.DOColor(Color.black, layerIn));
        // Runs once the mask reaches black, before the hold and the fade-out.
        se.AppendCallback(() =>
        {
            if(callBackFunction !=null)
                callBackFunction();
        });
        se.AppendInterval(layerStay);
        se.Append(MaskImage.DOColor(disColor, LayerOutTime));
        se.AppendCallback(()=>{
            gameObject.SetActive(false);
            TextLayer.gameObject.SetActive(false);
        });
    }
}
