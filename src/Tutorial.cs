/*
 * Shows tutorial pages one at a time while the game is paused. Start opens the first page only if
 * PlayerData says the tutorial was not shown yet, and ShowTutorial(true) reopens it anyway. Each
 * close shows the next page; after the last one, the flag is saved, the panel hides and the game
 * resumes.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject TutorialPanel;
    public GameObject[] tutorials;
    private PlayerData Data;
    private int k;

    // Use this for initialization
	void Start()
    {
        ShowTutorial(false);
	}
	
    public void ShowTutorial(bool isForced)
    {
		k = 0;
        Data = PlayerData.instance;
        if(!Data.tutorialShow || isForced)
        {
            if(tutorials.Length > k)
            {
				TutorialPanel.SetActive(true);
                tutorials[k].SetActive(true);
                TimeScaleController.instance.SetPause(true);
            }
        }
    }

    public void OnCloseButtonClick()
    {
		tutorials[k].SetActive(false);
		k++;
		if (tutorials.Length > k)
		{
			tutorials[k].SetActive(true);
		}
		else
		{
			Data.SetTutorialShownAndSave();
			TutorialPanel.SetActive(false);
			TimeScaleController.instance.SetPause(false);
		}
    }
}
