/*
 * Runs a step-by-step locker tutorial until PlayerPrefs holds its completion key. BeginTutorial
 * opens the current step. NextTutorial fires that step's click callback, undoes the step in
 * CloseTutorial and then advances. Each shown step displays its message, enables its TriggerOn
 * objects and shifts ObjectsToMoveUp by offsetZ along world z. A highlight anchored on ArrowParent
 * is re-placed every LateUpdate. During the first step, the first two moved objects are also
 * re-pinned to their shifted z each frame.
 */
using UnityEngine;

public class PlayerTutorial : MonoBehaviour {

    [System.Serializable]
    public class TutorialStep
    {
        public string Message;

        public Vector3 MessagePosition;

        /// <summary>
        /// Its world position places the highlight on every frame.
        /// </summary>
        public GameObject ArrowParent;

        /// <summary>
        /// Added to the highlight's local position after that position's z is flattened to 0.
        /// </summary>
        public Vector3 ArrowPosOffset;
        public Vector3 ArrowPosition;

        public string Direction;

        /// <summary>
        /// Receives OnClickCallback by SendMessage when the step advances; a null object skips the
        /// send.
        /// </summary>
        public GameObject OnClickObject;
        public string OnClickCallback;

        /// <summary>
        /// Activated while the step is shown and deactivated when it closes.
        /// </summary>
        public GameObject[] TriggerOn;

        /// <summary>
        /// Shifted by -offsetZ in world z while the step is shown, then shifted back. The first
        /// step must have at least two entries.
        /// </summary>
        public GameObject[] ObjectsToMoveUp;
    }

    public static PlayerTutorial Instance;

    public GameObject TutorialParent;

    public GameObject TutorialBox;

    public SpriteText TxtMessage;

    public GameObject Highlight;

    public GameObject Arrow;
    public GameObject ArrowLookAt;

    public AudioClip tutorialContinue;

    public TutorialStep[] Steps;
    /// <summary>
    /// Index into Steps. Reaching Steps.Length ends the tutorial and stops highlight tracking.
    /// </summary>
    int CurrentStep;

    /// <summary>
    /// True once the current step's objects have been shifted, so repeated UpdateTutorial calls do
    /// not shift them again.
    /// </summary>
    bool itemMoved;
    float offsetZ = 27.0f;

    /// <summary>
    /// -1 means unset; any other value is the z that LateUpdate forces on the first step's first
    /// two objects.
    /// </summary>
    float hardSetFirst    = -1.0f;
    float hardSetFirst2   = -1.0f;

    public static void BeginTutorial()
    {
        // Runs only while the completion key is absent. It uses Instance, which Awake sets, so it
        // must be called after Awake.
        if (PlayerPrefs.HasKey("LockerTutorialComplete") == false)
        {
            Instance.UpdateTutorial();
        }
    }

    public void Awake()
    {
        Instance = this;
        
        // Parks the tutorial at local z -40, hidden, until a step is shown.
        TutorialParent.transform.localPosition = new Vector3(0, 0, -40);
        TutorialParent.SetActive(false);
    }

    void NextTutorial()
    {
        var currentTutorialStep = Steps[CurrentStep];
        if (currentTutorialStep.OnClickObject != null)
        {
            currentTutorialStep.OnClickObject.SendMessage(currentTutorialStep.OnClickCallback);
        }

        // Must run before CurrentStep++, because it undoes the step at the current index.
        CloseTutorial();

        CurrentStep++;
        this.audio.PlayOneShot(tutorialContinue);

        if (CurrentStep < Steps.Length)
        {
            Instance.UpdateTutorial();
        }
        else
        {
            // Stores completion so BeginTutorial does nothing on later runs.
            PlayerPrefs.SetInt("LockerTutorialComplete", 1);
            TutorialParent.SetActive(false);
        }

    }

    void CloseTutorial()
    {
        var currentTutorialStep = Steps[CurrentStep];
      
        // Resetting to -1 stops LateUpdate from re-pinning once the first step closes.
        hardSetFirst    = -1.0f;
        hardSetFirst2   = -1.0f;

        itemMoved = false;

        for (int i = 0; i < currentTutorialStep.ObjectsToMoveUp.Length; i++)
        {
            // Adds offsetZ back, reversing the shift made in UpdateTutorial.
            currentTutorialStep.ObjectsToMoveUp[i].transform.position = new Vector3(
                                            currentTutorialStep.ObjectsToMoveUp[i].transform.position.x,
                                            currentTutorialStep.ObjectsToMoveUp[i].transform.position.y,
                                            currentTutorialStep.ObjectsToMoveUp[i].transform.position.z + offsetZ);
        }

        for (int i = 0; i < currentTutorialStep.TriggerOn.Length; i++)
        {
            currentTutorialStep.TriggerOn[i].SetActive(false);
        }

    }


    void UpdateTutorial()
    {
        TutorialParent.SetActive(true);

        var currentTutorialStep = Steps[CurrentStep];
      
        TxtMessage.Text = currentTutorialStep.Message;

        if (!itemMoved)
        {
            itemMoved = true;

            //move up
            // Stored by Z, so that later we can reset it back
            if (CurrentStep == 0)
            {
                // Records each target z before the shift. For example, an object at z 10 gets 10 -
                // 27 = -17, which LateUpdate keeps re-applying.
                hardSetFirst    = currentTutorialStep.ObjectsToMoveUp[0].transform.position.z - offsetZ;
                hardSetFirst2   = currentTutorialStep.ObjectsToMoveUp[1].transform.position.z - offsetZ;
            }


            for (int i = 0; i < currentTutorialStep.ObjectsToMoveUp.Length; i++)
            {
                currentTutorialStep.ObjectsToMoveUp[i].transform.position = new Vector3(
                                                currentTutorialStep.ObjectsToMoveUp[i].transform.position.x,
                                                currentTutorialStep.ObjectsToMoveUp[i].transform.position.y,
                                                currentTutorialStep.ObjectsToMoveUp[i].transform.position.z - offsetZ);
            }
        }


        //Trigger on object to handle onclick events
        for (int i = 0; i < currentTutorialStep.TriggerOn.Length; i++)
        {
            currentTutorialStep.TriggerOn[i].SetActive(true);
        }

        TrackHighlight();


    }

    void TrackHighlight()
    {
        var currentTutorialStep = Steps[CurrentStep];
        
        // Copies the anchor's world position into the highlight, then flattens local z to 0 and
        // adds ArrowPosOffset.
        Highlight.transform.position = currentTutorialStep.ArrowParent.transform.position;
        Vector3 position = Highlight.transform.localPosition;
        position.z = 0;
        position += currentTutorialStep.ArrowPosOffset;

        Highlight.transform.localPosition = position;

        // The arrow rotation depends on which quadrant the highlight's local position falls in.
        // For example, (-2, 3) gives -225, and (2, -1) falls to the last branch and gives -45.
        if (position.x >= 0 && position.y >= 0)
            Arrow.transform.localEulerAngles = new Vector3(45, 270, 270);
        else if (position.x < 0 && position.y >= 0)
            Arrow.transform.localEulerAngles = new Vector3(-225, 270, 270);
        else if (position.x < 0 && position.y < 0)
            Arrow.transform.localEulerAngles = new Vector3(-135, 270, 270);
        else
            Arrow.transform.localEulerAngles = new Vector3(-45, 270, 270);
    }


    public void LateUpdate()
    {
        // This guard keeps tracking off after the last step, when CurrentStep equals Steps.Length.
        if (CurrentStep < Steps.Length && Steps[CurrentStep] != null)
        {
            TrackHighlight();
        }
        
        // Re-applies the stored z on every late frame of the first step, overriding any other z
        // movement of those two objects.
        if (CurrentStep == 0 && hardSetFirst != -1.0f)
        {
            TutorialStep tutorialStep    = Steps[CurrentStep];
            
            tutorialStep.ObjectsToMoveUp[0].transform.position = new Vector3(tutorialStep.ObjectsToMoveUp[0].transform.position.x,
                                                                                tutorialStep.ObjectsToMoveUp[0].transform.position.y,
                                                                                hardSetFirst);

            tutorialStep.ObjectsToMoveUp[1].transform.position = new Vector3(tutorialStep.ObjectsToMoveUp[1].transform.position.x,
                                                                                tutorialStep.ObjectsToMoveUp[1].transform.position.y,
                                                                                hardSetFirst2);

        }
    }
}
