/*
 * Shows one save slot, or the continue entry, and acts on it. SetContinueData hides the cell when
 * there is no data and otherwise writes hero stats, money and the highest floor. SetData does the
 * same for slot _index, but an empty slot gets the blank view, with the save-here variant in the
 * two save modes, and a filled slot gets its buttons chosen by AdjustMode. Save, overwrite, load
 * and delete call GlobalManager with the stored index; the last three first ask for confirmation
 * through UTips.
 */
using UnityEngine;
using TMPro;

public class USaveCell : MonoBehaviour
{
    public TextMeshProUGUI TextTime;
    public TextMeshProUGUI TextLifeTime;
    public TextMeshProUGUI TextHp;
    public TextMeshProUGUI TextAttack;
    public TextMeshProUGUI TextDefense;
    public TextMeshProUGUI TextMoney;
    public TextMeshProUGUI TextMaxLayer;
    public GameObject BtnDelete;
    public GameObject BtnSave;
    public GameObject BtnLoad;
    public GameObject GOContext;
    public GameObject GOBlank;
    public GameObject GOBlankSave;

    private SData _data;
    private int _index;

	// Use this for initialization
	void Start () {
		
	}

    public void SetContinueData(SData data) {
        // An empty continue slot hides the whole cell instead of showing a blank view.
        if (data == null) {
            gameObject.SetActive(false); 
        } else {
            gameObject.SetActive(true); 
        }

        _data = data;

        if (_data == null) {
            return;
        }

        TextHp.text = _data.HeroHp.ToString();
        TextAttack.text = _data.HeroAttack.ToString();
        TextDefense.text = _data.HeroDefense.ToString();
        TextMoney.text = _data.money.ToString();
        TextMaxLayer.text = _data.GetMaxLayer().ToString();
    }

    public void SetData(int index, SData data,LoadSaveMode mode = LoadSaveMode.None) {
        _index = index;
        _data = data;

        if (_data == null) {
            GOContext.SetActive(false);
            // Any mode other than SaveCover and SaveBlank shows the plain blank view.
            if (mode != LoadSaveMode.SaveCover && mode != LoadSaveMode.SaveBlank) {
                GOBlank.SetActive(true);
                GOBlankSave.SetActive(false);
            } else {
                GOBlank.SetActive(false);
                GOBlankSave.SetActive(true);
            }
            return;
        }
        GOBlank.SetActive(false);
        GOBlankSave.SetActive(false);
        GOContext.SetActive(true);

        TextHp.text = _data.HeroHp.ToString();
        TextAttack.text = _data.HeroAttack.ToString();
        TextDefense.text = _data.HeroDefense.ToString();
        TextMoney.text = _data.money.ToString();
        TextMaxLayer.text = _data.GetMaxLayer().ToString();

        // Buttons are set only for filled slots. AdjustMode has no SaveBlank case, so in that mode
        // the buttons keep whatever state they had before.
        AdjustMode(mode);
    }

    public void AdjustMode(LoadSaveMode mode) {
        if (mode == LoadSaveMode.None) {
            BtnDelete.SetActive(false);
            BtnSave.SetActive(false);
            BtnLoad.SetActive(false);
        } else if (mode == LoadSaveMode.SaveCover) {
            BtnDelete.SetActive(false);
            BtnSave.SetActive(true);
            BtnLoad.SetActive(false);
        } else if (mode == LoadSaveMode.Load) {
            BtnDelete.SetActive(true);
            BtnSave.SetActive(false);
            BtnLoad.SetActive(true);
        }
    }

    public void onClickSaveBlank() {
        GlobalManager.DefaultCenter.SaveGame(_index);        
    }

    public void onClickSaveCover() {
        // Overwriting asks for confirmation and then uses the same save call as an empty slot.
        UTips.DefaultCenter.ShowTips("存储在这里会覆盖原来的记录，这是不可逆的操作，确定要存储吗？", delegate () {
            onClickSaveBlank();
        });
    }

    public void onClickLoad() {
        // The confirmation warns that loading deletes the autosaved progress.
        UTips.DefaultCenter.ShowTips("请保存当前的记录，读取记录后，会删除自动保存的进度，确认要读取吗？", delegate () {
            GlobalManager.DefaultCenter.LoadGame(_index);
            // Time.timeScale is set to 1 after the load call so the game runs at normal speed.
            Time.timeScale = 1f;
        });
    }

    public void onClickDelete() {
        UTips.DefaultCenter.ShowTips("删除当前记录将无法恢复，确认要删除吗？", delegate () {
            GlobalManager.DefaultCenter.DeleteGame(_index);
        });
    }
}
