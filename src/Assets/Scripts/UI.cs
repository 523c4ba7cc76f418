/*
 * Fills a charge bar image from the jump charge of whichever character matches the switcher's
 * current stage; the charge already runs from 0 to 1, matching fillAmount. Stage 4 matches no
 * case, so the bar keeps its last value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    [SerializeField] private PlayerController workerController;
    [SerializeField] private PlayerController executiveController;
    [SerializeField] private PlayerController managerController;
    [SerializeField] private CharacterSwitcher characterSwitcher;
    [SerializeField] private Image chargeBarImage;

    void Update()
    {
        switch (characterSwitcher.stage) {
            case 1:
                chargeBarImage.fillAmount = workerController.getChargeTimerValue();
                break;
            case 2:
                chargeBarImage.fillAmount = executiveController.getChargeTimerValue();
                break;
            case 3:
                chargeBarImage.fillAmount = managerController.getChargeTimerValue();
                break;
        }
    }

    public void QuitGame()
    {
    Application.Quit();
    }
}
