/*
 * Runs a three-stage sequence across the worker, executive and manager PlayerInput components,
 * then a timed ending. Each nextStage call, from a trigger or the P key, sets the current
 * character kneeling, activates the next one, shows a speech bubble and schedules its hiding with
 * Invoke. The third call instead queues the ending steps by method name. Every frame a head object
 * sways, and once the sway speed reaches 20 the material's green and blue fade out, leaving red.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterSwitcher : MonoBehaviour
{
    public PlayerInput workerInput;
    public PlayerInput executiveInput;
    public PlayerInput managerInput;

    public GameObject speechBubble1;
    public GameObject speechBubble2;
    public GameObject speechBubble3;
    public GameObject speechBubble4;

    /// <summary>
    /// Starts at 1 and is read by UI to choose which charge bar to show. It reaches 4 after the
    /// last stage, where nextStage's switch matches nothing.
    /// </summary>
    public int stage;

    private bool updateEndPanel = false;

    // Animacja krzyku na końcu
    public Transform bossHead;
    [SerializeField] private Material bossMaterial;
    private float tweakSpeed = 1f;

    // Zakończenie gry
    [SerializeField] private GameObject blackPanel;
    [SerializeField] private GameObject endPanel;
    [SerializeField] private GameObject UI;
    [SerializeField] private GameObject credits;
    [SerializeField] private AudioSource glassSource;
    [SerializeField] private AudioSource kettleSource;
    [SerializeField] private AudioSource screamSource;

    void Start()
    {
        workerInput.isActive = true;
        stage = 1;
        speechBubble1.SetActive(true);
        Invoke("DisableSpeechBubbles", 8f);
        bossMaterial.color = new Color(1f, 1f, 1f);
    }

    void Update()
    {
        // The P key advances the stage by the same path as the trigger.
        if (Input.GetKeyDown(KeyCode.P)) {
            nextStage();
        }
        UpdateBossAnimation();
        if (updateEndPanel) {
            UpdateEndPanel();
        }
    }

    public void nextStage()
    {
        switch (stage) {
            case 1:
                workerInput.isKneeling = true;
                executiveInput.isActive = true;
                speechBubble2.SetActive(true);
                Invoke("DisableSpeechBubbles", 7f);
                stage++;
                break;
            case 2:
                executiveInput.isKneeling = true;
                managerInput.isActive = true;
                speechBubble3.SetActive(true);
                Invoke("DisableSpeechBubbles", 7f);
                stage++;
                break;
            case 3:
                managerInput.isKneeling = true;
                speechBubble4.SetActive(true);

                // Ending timeline in seconds after the third stage: sway speeds up and the UI
                // hides at 2, the kettle plays at 3, the black panel and glass sound come at 7,
                // the end panel and scream at 8, credits at 15, and scene 0 loads at 25. Invoke
                // strings must match the method names exactly.
                Invoke("IncreaseTweak", 2f);
                Invoke("HideUI", 2f);
                Invoke("KettleSound", 3f);

                Invoke("SpawnBlackPanel", 7f);
                Invoke("SpawnEndPanel", 8f);
                Invoke("SpawnCredits", 15f);
                Invoke("GoToMainMenu", 25f);
                stage++;
                break;
        }
    }

    /// <summary>
    /// speechBubble4 is not hidden here, so the last bubble stays visible.
    /// </summary>
    private void DisableSpeechBubbles()
    {
        speechBubble1?.SetActive(false);
        speechBubble2?.SetActive(false);
        speechBubble3?.SetActive(false);
    }

    private void UpdateBossAnimation()
    {
        // X oscillates at twice the frequency of Y; with tweakSpeed 1, X completes a cycle each
        // second and Y every two seconds.
        float RotX = Mathf.Sin(Time.time * tweakSpeed * 2 * Mathf.PI);
        float RotY = Mathf.Sin(Time.time * tweakSpeed * Mathf.PI);
        Quaternion targetRotation = Quaternion.LookRotation(new Vector3(RotX * 0.05f, RotY * 0.1f, 2f), Vector3.up);
        bossHead.transform.rotation = Quaternion.Lerp(bossHead.transform.rotation, targetRotation, 1000f * Time.deltaTime);

        // Exact equality holds only after IncreaseTweak sets 20f. Green and blue then drop 0.001
        // per frame, reaching zero after about 1000 frames.
        if (tweakSpeed == 20) {
            bossMaterial.color = new Color(1f, bossMaterial.color.g - 0.001f, bossMaterial.color.b - 0.001f);
        }
    }

    private void UpdateEndPanel()
    {
        // Removes 5% of the current scale per second, an exponential shrink that approaches zero
        // but never reaches it.
        endPanel.transform.localScale = endPanel.transform.localScale - endPanel.transform.localScale * Time.deltaTime * 0.05f;
    }

    void IncreaseTweak()
    {
        tweakSpeed = 20f;
    }

    void HideUI()
    {
        this.UI.SetActive(false);
    }

    void KettleSound()
    {
        kettleSource.Play();
    }

    void SpawnBlackPanel()
    {
        blackPanel.SetActive(true);
        glassSource.Play();
    }

    void SpawnEndPanel()
    {
        endPanel.SetActive(true);
        updateEndPanel = true;
        screamSource.Play();
    }

    void SpawnCredits()
    {
        endPanel.SetActive(false);
        updateEndPanel = false;
        credits.SetActive(true);
    }

    void GoToMainMenu()
    {
        SceneManager.LoadScene(0);
    }
}
