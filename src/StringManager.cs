/*
 * Loads a table of localized strings from a CSV resource and applies one display language across
 * the UI. Start picks a saved language index, or derives one from the device's system language
 * when nothing is stored. LanguageSet saves that index so later launches reuse it. It then
 * highlights the chosen option, swaps the title objects and price texts, toggles the share buttons
 * and share text, and fills labels and fonts from that language's column. Start has to load the
 * table before LanguageSet reads any row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
#pragma warning disable 0414

public class StringManager : MonoBehaviour
{
    /// <summary>
    /// Row i of the CSV table feeds neonString[i]; each row maps a language column key to its text,
    /// stored as object.
    /// </summary>
    private List<Dictionary<string, object>> data;
    public Text[] neonString;
    /// <summary>
    /// Column key into each table row, set by LanguageSet for indices 0 to 3.
    /// </summary>
    private string language = "";
    public GameManager _gameManager;
    public Text[] priceLabel;
    public UniShare _uniShare;
    public Font[] font;
    public string[] usPrice;
    public string[] cnPrice;
    public GameObject[] title;
    public GameObject[] facebookButton;

    public Text[] languageLabel;
    public Image[] languageLabelBox;
    /// <summary>
    /// White at 40% alpha, used to dim every language option except the selected one.
    /// </summary>
    Color falseColor = new Color(1f, 1f, 1f, 0.4f);

    public string stage;
    public string best;

    public Image logoImage;
    public Sprite logoSprite_CN;

    private void Start()
    {
        data = CSVReader.Read("StringData");
        // 15 is the default returned when no choice has been stored, so only a first launch (or a
        // stored 15) falls through to system-language detection.
        if (ObscuredPrefs.GetInt("LANGUAGE", 15) == 15)
        {
            StringSet();
        }
        else
        {
            LanguageSet(ObscuredPrefs.GetInt("LANGUAGE", 15));
        }

    }
    /// <summary>
    /// Maps the device language to an index: simplified Chinese gives 1, traditional Chinese 2,
    /// Korean 3, anything else 0. LanguageSet then persists that index.
    /// </summary>
    public void StringSet()
    {
        if (Application.systemLanguage.ToString() == "ChineseSimplified")
        {
            LanguageSet(1);
        }

        else if (Application.systemLanguage.ToString() == "ChineseTraditional")
        {
            LanguageSet(2);
        }

        else if (Application.systemLanguage.ToString() == "Korean")
        {
            LanguageSet(3);
        }

        else
        {
            LanguageSet(0);
        }
    }

    /// <summary>
    /// num indexes languageLabel, languageLabelBox and font, so it must be in range for all three.
    /// </summary>
    public void LanguageSet(int num)
    {
        ObscuredPrefs.SetInt("LANGUAGE", num);

        // Dimming all options first and then brightening num leaves exactly one highlighted,
        // whatever was selected before.
        for (int i = 0; i < languageLabel.Length; i++)
        {
            languageLabel[i].color = falseColor;
            languageLabelBox[i].color = falseColor;
        }

        languageLabel[num].color = Color.white;
        languageLabelBox[num].color = Color.white;

       
        if (num == 1)
        {
            title[0].SetActive(false);
            title[1].SetActive(true);
            // Label i takes price string i, so cnPrice and usPrice each need at least as many
            // entries as priceLabel.
            for (int i = 0; i < priceLabel.Length; i++)
            {
                priceLabel[i].text = cnPrice[i];
            }
        }


        else
        {
            title[0].SetActive(true);
            title[1].SetActive(false);
            for (int i = 0; i < priceLabel.Length; i++)
            {
                priceLabel[i].text = usPrice[i];
            }
        }


        // Default state of the four buttons for every language; only index 1 flips them to the
        // other pair below.
        facebookButton[0].SetActive(true);
        facebookButton[1].SetActive(false);
        facebookButton[2].SetActive(true);
        facebookButton[3].SetActive(false);


        if (num == 0)
        {
            language = "EN";
            _uniShare.ShareText = "Super Addictive Melody POP! Easy & Colorful!";
        }

        else if (num == 1)
        {
            language = "CN_S";
            _uniShare.ShareText = "街机打砖块，弹出炫彩旋律！";
            facebookButton[0].SetActive(false);
            facebookButton[1].SetActive(true);
            facebookButton[2].SetActive(false);
            facebookButton[3].SetActive(true);
        }

        else if (num == 2)
        {
            language = "CN_T";
            _uniShare.ShareText = "街機打磚塊，彈出炫彩旋律！";
        }

        else if (num == 3)
        {
            language = "KO";
            _uniShare.ShareText = "시간순삭 멜로디 벽돌깨기! 옥타브 콤보 누가 더 많이 올라갈까!?";
        }

        // The table's row order must match the order of neonString; each cell is cast from object
        // to string.
        for (int i = 0; i < neonString.Length; i++)
        {
            neonString[i].text = (string)data[i][language];
            neonString[i].font = font[num];
        }

        for (int i = 0; i < _gameManager._stageManager.stageLevelLabel.Length; i++)
        {
            _gameManager._stageManager.stageLevelLabel[i].font = font[num];

        }

        _gameManager._stageManager.previewStageLevelLabel.font = font[num];

        _gameManager.bestScoreLabel.font = font[num];

        // stage and best come from fixed rows 34 and 38 in the current language column.
        stage = (string)data[34][language];
        best = (string)data[38][language];
    }
}
