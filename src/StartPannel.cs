/*
 * Runs the title screen. On enable it shows the start page, hides the load choices and the save
 * panel, plays the main music and writes the version. The start button either begins a new game
 * directly or offers load choices, depending on whether an autosave (slot -1) or any save exists.
 * A new game, an autosave load and a MsgStartGame notification all hide the panel through
 * CloseSlow's short delay. The sound button's tint follows GlobalManager's sound setting and
 * updates on MsgSound.
 */
using System;
using UnityEngine;
using DG.Tweening;
using JalvaTia;
using UnityEngine.UI;

public class StartPannel : MonoBehaviour
{
    public GameObject PanelLoadGame;
    public GameObject PanelStart;
    public Image BtnSound;
    public Text VersionName;
    public UIPaneSave LoadPanel;

    void Start()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.addEventListener(MsgEvent.MsgStartGame, doEventCloseSelf);
        JalvaTia.NotificationDelegateCenter.DefaultCenter.addEventListener(MsgEvent.MsgSound, doEventChangeSound);
        ReflashSound();

        AudioManager.SharedInstance.PlayMusic("sound_main", true, AudioManager.BGMVolume);
    }

    void OnDestroy()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.removeEventListener(MsgEvent.MsgStartGame, doEventCloseSelf);
        JalvaTia.NotificationDelegateCenter.DefaultCenter.removeEventListener(MsgEvent.MsgSound, doEventChangeSound);
    }

    public void OnEnable()
    {
        PanelStart.SetActive(true);
        PanelLoadGame.SetActive(false);
        LoadPanel.gameObject.SetActive(false);

        // The check skips the music when AudioManager.SharedInstance is not set yet; Start also
        // plays the same track.
        if(AudioManager.SharedInstance!= null)
        AudioManager.SharedInstance.PlayMusic("sound_main", true, AudioManager.BGMVolume);

		VersionName.text = "Version:" + SignatureVerify.GetVersionName ();
    }

    public void OnClickStart()
    {
        SData data = GlobalManager.DefaultCenter.GetSData(-1);

        bool HasData = GlobalManager.DefaultCenter.HasSaveData();

        // A new game starts directly only when there is neither an autosave nor any other save;
        // otherwise the load choices are shown.
        if (data == null && !HasData)
        {
            onClickNewGame();
        }
        else
        {
            PanelLoadGame.SetActive(true);
            PanelStart.SetActive(false);
        }
    }

    public void onClickOpenLoadPanel() { 
        LoadPanel.SetLoadMode(LoadSaveMode.Load);
    }

    public void onClickNewGame() {

        // With no autosave the game starts at once. With one, a confirmation first warns that the
        // autosaved progress will be deleted.
        SData data = GlobalManager.DefaultCenter.GetSData(-1);

        if (data == null)
        {
            GlobalManager.DefaultCenter.StartNewGame();
            CloseSlow();
        }
        else
        {
            UTips.DefaultCenter.ShowTips("要开始新游戏将会删除原来自动保存的进度，确定要开始新游戏吗？", delegate ()
            {
                GlobalManager.DefaultCenter.StartNewGame();

                CloseSlow();
            });
        }
    }

    public void onClickLoadAutoSaveGame()
    {
        GlobalManager.DefaultCenter.LoadGame(-1, delegate ()
        {
            CloseSlow();
        });
    }

    private void CloseSlow() {
        // The panel is deactivated after 0.1 s through a DOTween sequence instead of at once.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.1f);
        seq.AppendCallback(delegate ()
        {
            gameObject.SetActive(false);
        });
    }

    public void onClickSound()
    {
        GlobalManager.DefaultCenter.changeSound(true);
    }

    private void doEventCloseSelf(JalvaTia.Notification notification)
    {
        CloseSlow();
    }

    private void doEventChangeSound(JalvaTia.Notification notification) {
        ReflashSound();
    }

    private void ReflashSound() {
        // A sound value of 1 gives a white button; any other value greys it to half brightness.
        if (GlobalManager.DefaultCenter.getSound() == 1)
        {
            BtnSound.color = Color.white;
        }
        else
        {
            BtnSound.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }
}
