/*
 * Acts as a two-state toggle: it shows the "Image" child when off and "ImageChecked" when on, and
 * switches on its Button's click. Code may set CheckedOn directly, which redraws at once. Clicks
 * toggle it only for a signed-in user or for the object named "More".
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckButton : MonoBehaviour {

    private bool isCheckedOn = false;
    public bool CheckedOn {
        get { return isCheckedOn; }
        set {
            isCheckedOn = value;
            UpdateViews();
        }
    }

    // Use this for initialization
    void Start () {

        UpdateViews();
        this.transform.GetComponent<Button>().onClick.AddListener(this.SwitchCheck);
    }

    // Update is called once per frame
    void Update () {
		
	}

    void SwitchCheck() {

        // Signed in means a UserId that is neither empty nor "0". Otherwise only the More button
        // reacts, and the others ignore the click.
        if (CoreConfig.GetOne().V.UserId != string.Empty && CoreConfig.GetOne().V.UserId != "0") {
            CheckedOn = !isCheckedOn;
        }
        // A button named "More" toggles even without sign-in.
        else if (this.gameObject.name == "More") {
            // 登录也看展示全部展示
            CheckedOn = !isCheckedOn;
        }
    }

    void UpdateViews() {
        // Either child may be absent; the null checks skip a missing one.
        Transform imgViewN = this.transform.Find("Image");
        Transform imgViewT = this.transform.Find("ImageChecked");
        if (isCheckedOn) {
            if (imgViewN != null) {
                imgViewN.gameObject.SetActive(false);
            }
            if (imgViewT != null) {
                imgViewT.gameObject.SetActive(true);
            }
        } else {
            if (imgViewN != null) {
                imgViewN.gameObject.SetActive(true);
            }
            if (imgViewT != null) {
                imgViewT.gameObject.SetActive(false);
            }
        }
    }
}
