using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class AnimationEventController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    //mark game as started and hide this obj
    public void StartGame()
    {
        GameController.Instance.isGameStart = true;

        this.gameObject.SetActive(false);
    }

    public void ChangeText(string textToChange)
    {
        // Needs a legacy UI Text on this object, not a TextMeshPro component.
        this.gameObject.GetComponent<Text>().text = textToChange;
    }

    //in gameover panel animation event
    public void UpdateGameOverInfo()
    {
        UIManager.Instance.UpdateGameOverInfo();
    }
}
