/*
 * Starts loading, in the background, the scene named by PlayerData.loadSceneName, and copies its
 * progress to a slider every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public Slider loadingSlider;
    private AsyncOperation asyncO;

    void Start()
    {
        asyncO = SceneManager.LoadSceneAsync(PlayerData.instance.loadSceneName);
    }

    void Update()
    {
        loadingSlider.value = asyncO.progress;
    }
}
