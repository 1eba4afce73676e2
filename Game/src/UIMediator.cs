/*
 * Mirrors game progress, crew count, temperature and win or fail state onto the UI each frame, and
 * restarts by loading scene 0 from either end screen's button. Report adds a line by cloning the
 * template under the template's parent and activating the clone.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class UIMediator : GameBehaviour {
    public Slider progressBar;
    public TMP_Text crewCounter;
    public TMP_Text tempText;
    public TMP_Text reportLineTemplate;
    public GameObject winScreen;
    public GameObject failScreen;
    public TMP_Text failReasonText;
    public TMP_Text failTipText;

    void Awake() {
        ui = this;
    }

    void Start() {
        winScreen.GetComponent<Button>().onClick.AddListener(Restart);
        failScreen.GetComponent<Button>().onClick.AddListener(Restart);
    }

    void Update() {
        progressBar.normalizedValue = (float)game.progress;
        crewCounter.text = $"Crew: {game.crewCount}/{game.startCrew}";
        // Rounds to whole degrees with a literal suffix: 3.6 becomes "4°C".
        tempText.text = game.temp.ToString("0°C");

        if (winScreen.activeSelf != game.isWin) winScreen.SetActive(game.isWin);
        if (failScreen.activeSelf != game.isFail) {
            failScreen.SetActive(game.isFail);
            // Fail texts are only copied when the fail screen's visibility changes.
            failReasonText.text = game.failReason;
            failTipText.text = game.failTip;
        }
    }

    public void Restart() {
        SceneManager.LoadScene(0);
    }

    public void Report(string line) {
        var textObject = GameObject.Instantiate(reportLineTemplate, reportLineTemplate.transform.parent);
        textObject.text = line;
        textObject.gameObject.SetActive(true);
    }
}
