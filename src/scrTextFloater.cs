/*
 * Shows floating text, such as scores, that rises, fades and then destroys itself. One floater
 * placed in the scene acts as a template: Awake hides it because its m_Initialised flag is false.
 * NewScoreFloater clones that template, sets the clone's text, camera and flag, then shows it.
 * Only clones with the flag set do work in Update, which moves, fades and turns them each frame.
 */
using UnityEngine;

public class scrTextFloater : MonoBehaviour
{
	public float displayLength = 1.0f;			// How long should I display for?
	public float displayPad = 0.5f;				// How long before I starting to fade?
	public Color textColour = Color.white;		// Default colour of my text
	protected float ticker;						// Timer
	protected bool alive;						// Is this number alive?
	public float fadeSpeed = 1.0f;				// How fast should I fade?
	public UILabel textField;					// Reference to my label
	private Camera m_FacingCamera;				// Camera I'll notify to turn to face me
	private bool m_Initialised;					// Am I certain that I'm all set up? Is used to tell the difference
												// Between pre-existing floaters, and cloned versions

    /// <summary>
	/// Insure everything is set up correctly for this Floater to work.
    /// If this is the pre-integrated floater, hide it
    /// </summary>
    void Awake()
    {
		ticker = 0.0f;
		alive = true;
        if (textField == null)
        {
            textField = this.GetComponent<UILabel>();
        }
        textField.color = textColour;

        if (!m_Initialised)
        {
            this.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
	/// Handles rendering of this floater.
    /// </summary>
	void Update ()
    {
        if (alive && m_Initialised)
        {
            // Time comes from scrTimeKeeper.Instance, and the text rises by fadeSpeed units per
            // second of that time.
            ticker += scrTimeKeeper.Instance.f_deltaTime;
            textField.transform.Translate(0, fadeSpeed * scrTimeKeeper.Instance.f_deltaTime, 0);
            if (ticker > displayPad)
            {
                Color c = textField.color;
                // Alpha falls linearly from 1 at displayPad to 0 at displayLength. With the
                // defaults of 0.5 and 1.0, a ticker of 0.75 gives an alpha of 1 - 0.25/0.5 = 0.5.
                c.a = 1 - ((ticker - displayPad) / (displayLength - displayPad));
                textField.color = c;
            }
            if (ticker > displayLength)
            {
                textField.gameObject.active = false;
                GameObject.Destroy(this.gameObject);
            }
            // Sets the forward axis to point from the camera through the floater every frame, so
            // the orientation holds as the text rises.
            this.gameObject.transform.forward = (this.transform.position - m_FacingCamera.transform.position);
        }
	}

    public void NewScoreFloater(Vector3 pos, string text, Camera facing)
    {
        Object o = GameObject.Instantiate(this.gameObject);
        GameObject temp;

        temp = o as GameObject;
        temp.transform.parent = this.transform.parent;
        temp.transform.localScale = this.transform.localScale; // Essential because of the way the GUI is set up
        scrTextFloater floater = temp.GetComponent<scrTextFloater>();
        floater.textField.text = text;
        floater.m_FacingCamera = facing;
        floater.m_Initialised = true;
        // The clone is activated only after its flag is set, so it stays visible, unlike the
        // hidden template.
        floater.gameObject.SetActiveRecursively(true);
        // Starts the text between 1 and 2 units above pos, because Random.value lies in 0 to 1, so
        // several floaters at one point do not overlap exactly.
        temp.transform.position = pos + new Vector3(0, 1 + (UnityEngine.Random.value * 1), 0);
        temp.transform.forward = (pos - facing.transform.position);
        temp.active = true;
    }

    public void NewScoreFloater(Vector3 pos, int points, Camera facing)
    {
        NewScoreFloater(pos, FormatScore( points ), facing);
    }

    string FormatScore(int score)
    {
        if (score == 0) { return "0"; }

        string temp = string.Empty;

        // Builds the string three digits at a time from the right, padding inner groups with
        // zeros. For 1005020 the loop yields ",020", then ",005", then "1", giving "1,005,020".
        while (score > 0)
        {
            int current = score % 1000;
            if (score < 1000)
            {
                temp = current + temp;
            }
            else 
            {
                if (current < 10)
                {
                    temp = ",00" + current + temp;
                }
                else if (current < 100)
                {
                    temp = ",0" + current + temp;
                }
                else
                {
                    temp = "," + current + temp;
                }
            }
            score /= 1000;
        }
        return temp;
    }

}
