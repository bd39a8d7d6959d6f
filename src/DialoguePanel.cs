/*
 * Runs a conversation panel. SetDialogue steps through the lines of one DialogData, and each
 * button press moves to the next line until the last. The last line can offer a cancel/confirm
 * choice from askAction; confirming charges a cost, grants rewards and can remove the entry from
 * the caller's list. After the final line the panel runs the dialog's call actions, broadcasts its
 * message, may record the sentence, and then invokes the stored callback. ShowDialogueData shows
 * one standalone line with data cleared, so the next click goes straight to the callback path.
 */
using System.Collections;
using System.Collections.Generic;
using JalvaTia;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

	public class DialoguePanel : MonoBehaviour {

		/// <summary>
		/// Portrait used only when the speaker name resolves to no data and equals "hero".
		/// </summary>
		public  Sprite HeroHead;

		public  TextMeshProUGUI TextSentence;
		public Image ImageSpeaker;

		public Button BtnOk;
		public Button BtnCancel;
		public Button BtnConfirm;
        /// <summary>
        /// Dialog being shown; null while a standalone line from ShowDialogueData is up, which the
        /// click and message handlers check.
        /// </summary>
        private DialogData data;
        /// <summary>
        /// Line on screen now; NoteContext records this sentence, which is the last line shown once
        /// the dialog finishes.
        /// </summary>
        private DialoguesData dialoguesData;//当前对话
        /// <summary>
        /// Caller's list, held by reference, so the one-time removal in OnClickActionAskYes changes
        /// the caller's own list.
        /// </summary>
        private List<DialogData> _ListDialog;
        private CallBackFunction _callBackFunction;
        /// <summary>
        /// Position in data.dialogues; reset by SetDialogue and advanced by OnClickAction.
        /// </summary>
        private int index = 0;
        public UUnit TargetUnit;
        /// <summary>
        /// One payload reused for every MsgMessage dispatch; only its "message" value is
        /// overwritten each time.
        /// </summary>
        private Hashtable hashtable = new Hashtable();

        // Use this for initialization
        void Start () {
            // Adds the key once, so later code can assign through the indexer.
            hashtable.Add("message", string.Empty);
        }

        public void SetDialogue(List<DialogData> ListDialog, DialogData dialogData, CallBackFunction callBackFunction = null)
		{
            _ListDialog = ListDialog;
            _callBackFunction = callBackFunction;
            data = dialogData;
            index = 0;
            ShowDialogue();
        }

        private void ShowDialogue()
        {
            gameObject.SetActive(true);
            dialoguesData = data.dialogues[index];
            TextSentence.text = dialoguesData.sentence;
            Sprite tempSprite = null;

            // Portrait lookup: NPCs and enemies give their Speaker sprite key; other data uses its
            // first ListOldPath entry, but only when ListNewPath is empty. Otherwise the sprite
            // stays null.
            IData iData = GlobalManager.DefaultCenter.GetDataWithElementName(dialoguesData.speaker, true);
            if (iData != null)
            {
                if (iData is INpc)
                {
                    INpc npc = (INpc)iData;
                    tempSprite = GlobalManager.DefaultCenter.GetSprite(npc.Speaker, false);
                }
                else if (iData is IEnemy)
                {
                    IEnemy enemy = (IEnemy)iData;
                    tempSprite = GlobalManager.DefaultCenter.GetSprite(enemy.Speaker, false);
                }
                else if (iData.ListNewPath.Count <= 0)
                {
                    // Needs ListOldPath to have at least one entry, or the index throws.
                    tempSprite = GlobalManager.DefaultCenter.GetSprite(iData.ListOldPath[0], true);
                }
            }
            else if (dialoguesData.speaker == "hero")
            {
                tempSprite = HeroHead;
            }
            // A null sprite clears any portrait left from the previous line.
            ImageSpeaker.sprite = tempSprite;
            
            // Choice buttons replace Ok only on the last line. Example: 3 lines and a non-empty
            // askAction give Ok on index 0 and 1, and Cancel plus Confirm on index 2.
            if (data.askAction != null && !data.askAction.IsEmpty() && index == data.dialogues.Count - 1)
            {
                BtnOk.gameObject.SetActive(false);
                BtnCancel.gameObject.SetActive(true);
                BtnConfirm.gameObject.SetActive(true);
            }
            else
            {
                BtnOk.gameObject.SetActive(true);
                BtnCancel.gameObject.SetActive(false);
                BtnConfirm.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Shows a single line outside any DialogData, with the same portrait rules, and always
        /// offers only Ok.
        /// </summary>
        public void ShowDialogueData(DialoguesData dialoguesData, CallBackFunction callBackFunction)
        {
            gameObject.SetActive(true);
            // With data null, OnClickAction skips advancing and call actions, and ShowMessage and
            // NoteContext return at once, so only the callback runs.
            data = null;
            _callBackFunction = callBackFunction;
            TextSentence.text = dialoguesData.sentence;
            Sprite tempSprite = null;
            IData iData = GlobalManager.DefaultCenter.GetDataWithElementName(dialoguesData.speaker, true);
            if (iData != null)
            {
                if (iData is INpc)
                {
                    INpc npc = (INpc)iData;
                    tempSprite = GlobalManager.DefaultCenter.GetSprite(npc.Speaker, false);
                }
                else if (iData is IEnemy)
                {
                    IEnemy enemy = (IEnemy)iData;
                    tempSprite = GlobalManager.DefaultCenter.GetSprite(enemy.Speaker, false);
                }
                else if (iData.ListNewPath.Count <= 0)
                {
                    tempSprite = GlobalManager.DefaultCenter.GetSprite(iData.ListOldPath[0], true);
                }
            }
            else if (dialoguesData.speaker == "hero")
            {
                tempSprite = HeroHead;
            }
            ImageSpeaker.sprite = tempSprite;

            BtnOk.gameObject.SetActive(true);
            BtnCancel.gameObject.SetActive(false);
            BtnConfirm.gameObject.SetActive(false);
        }

        public void OnClickAction()
		{
           
            // The panel is hidden first; ShowDialogue turns it back on when another line follows.
            Closed();
            index++;
            if (data != null && index < data.dialogues.Count)
            {
                //下一个对话框
                ShowDialogue();
            }
            else
            {
               
                //没了
                //进行动作判断
                if(data != null && data.ListCallAction != null)
                {
                    // Runs only after the last line, for the dialog's own call actions.
                    IGameManager.DefaultCenter.doCallAction(data.ListCallAction);
                }
               
                ShowMessage();
                NoteContext();
                if (_callBackFunction != null)
                {
                    _callBackFunction();
                }
            }
        }


		/// <summary>
		/// Confirm handler. Only the cost types "money", "yellowKey" and "None" can succeed; any
		/// other string leaves enough false.
		/// </summary>
		public void OnClickActionAskYes()
        {
            AskAction askAction = data.askAction;
            bool enough = false;
            if (askAction.CostType == "money")
            {
                if (GlobalManager.DefaultCenter.MoneyEnough(askAction.CostValue))
                {
                    enough = true;
                    GlobalManager.DefaultCenter.ChangeMoney(-askAction.CostValue);
                }
            }
            else if(askAction.CostType == "yellowKey")
            {
                if(GlobalManager.DefaultCenter.KeyEnough(OpenDoor.KeyYellow,askAction.CostValue))
                {
                    enough = true;
                    GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyYellow, -askAction.CostValue);
                }
            }
            else if (askAction.CostType == "None")
            {
                enough = true;
            }

            // When the cost can't be paid, it shows a fixed refusal, hides the panel and returns.
            // It grants no reward, runs no actions and invokes no callback.
            if (!enough)
            {
                hashtable["message"] = "你没有我要的东西";
                JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMessage, hashtable);
                Closed();
                return;
            }
        

            // Each reward is matched by RewardType first. Only an entry matching none of those
            // types is then tested by its Msg value.
            for (int i = 0; i < askAction.ListAskReward.Count; i++)
            {
                AskReward askReward = askAction.ListAskReward[i];
                if(askReward.RewardType == "redKey")
                {
                    GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyRed, askReward.RewardValue);
                }
                else if (askReward.RewardType == "yellowKey")
                {
                    GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyYellow, askReward.RewardValue);
                }
                else if (askReward.RewardType == "blueKey")
                {
                    GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyBlue, askReward.RewardValue);
                }
                else if (askReward.RewardType == "money")
                {
                    GlobalManager.DefaultCenter.ChangeMoney(askReward.RewardValue);
                }
                else if (askReward.RewardType == "hp")
                {
                    GlobalManager.DefaultCenter.ChangeHeroHp(askReward.RewardValue);
                }
                else if (askReward.Msg == "kraft")
                {
                    GlobalManager.DefaultCenter.GetTools(Tools.kraft, 1);//给螺丝拿给hero

                }
                else if (askReward.Msg == "MagicLevelUp")
                {
                    GlobalManager.DefaultCenter.MagicLevelUp();
                }
            }

            // For one-time offers the list's first entry is removed, and the target unit is passed
            // to SaveToMap and dropped.
            if (askAction.Once && _ListDialog != null)
            {
                _ListDialog.RemoveAt(0);
                if(TargetUnit != null)
                {
                    //移除unit
                    IGameManager.DefaultCenter.SaveToMap(TargetUnit);
                    TargetUnit = null;
                }
            }

            //对话动作
            IGameManager.DefaultCenter.doCallAction(data.ListCallAction);

            // Messages and notes come before closing and before the callback, so the callback sees
            // them already applied.
            ShowMessage();
            NoteContext();
            Closed();
            if (_callBackFunction != null)
            {
                _callBackFunction();
            }
        }

        /// <summary>
        /// Cancel only hides the panel: no callback, no actions, and index stays where it was.
        /// </summary>
        public void OnClickActionAskNo()
        {
            Closed();
        }

        //显示Message
        public void ShowMessage()
        {
            // Skipped for standalone lines and for dialogs whose message is null or empty.
            if (data == null) return;

            
            if (data.message != null && data.message != string.Empty)
            {
                hashtable["message"] = data.message;
                JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMessage, hashtable);
            }
        }

        //记录对话
        private void NoteContext()
        {
            if (data == null) return;

            // Recording needs toNote to be exactly the string "true".
            if (data.toNote != null && data.toNote == "true")
            {
                GlobalManager.DefaultCenter.NoteSentence(dialoguesData.sentence);
            }
        }

		private void Closed()
		{
			gameObject.SetActive(false);
		}

		
}
