/*
 * Signs players up and in against a remote form endpoint, and saves or loads the whole save data
 * as JSON through it. Each button handler starts a coroutine that posts a WWWForm with a command
 * field and the credentials, waits for the reply and reacts to the reply text. A successful
 * sign-in stores the credentials and a logged-in flag in PlayerPrefs. Start reads these back, and
 * toggleCloudSavePanel uses the flag to choose between the save/load panel and the sign-in/sign-up
 * panel. All the coroutines share the form and download fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex {
    public class CloudSaveManager : BaseClass {

        /// <summary>
        /// Every request posts here, and the requests differ only by the command field.
        /// </summary>
        public string url = "http://game1.example/LegendWar/services.php";

        /// <summary>
        /// Loaded from PlayerPrefs at start and replaced by each sign-in attempt. These values are
        /// sent with save and load requests.
        /// </summary>
        public string userid;
        public string userpass;

        /// <summary>
        /// Holds the JSON of the last save request.
        /// </summary>
        [HideInInspector]
        public string userdata;

        [Header ("Registration")]
        public string email;
        public string pass1;
        public string pass2;

        /// <summary>
        /// Shared by every coroutine, so each new request replaces the references to the previous
        /// one.
        /// </summary>
        private WWW download;
        private WWWForm form;

        [Header ("User Interface")]
        public GameObject panelCloudSave;
        public GameObject panelSiginSignUp;
        public GameObject panelSiginIn;
        public GameObject panelSignUp;
        public GameObject panelSaveLoad;

        public InputField signUp_email;
        public InputField signUp_pass1;
        public InputField signUp_pass2;

        public InputField signIn_email;
        public InputField signIn_pass;

        public GameObject LoadedRestart;

        /// <summary>
        /// Restores the stored credentials, then hides the outer panel and all inner panels.
        /// </summary>
        public void Start () {
            userid = PlayerPrefs.GetString ("userid");
            userpass = PlayerPrefs.GetString ("userpass");
            toggleCloudSavePanel (false);
            disableAllPanel ();
        }

        public void disableAllPanel () {
            panelSiginSignUp.SetActive (false);
            panelSiginIn.SetActive (false);
            panelSignUp.SetActive (false);
            panelSaveLoad.SetActive (false);
        }

        /// <summary>
        /// The status argument applies only to the outer panel. The chosen inner panel is switched
        /// on even when closing, which is why Start calls disableAllPanel afterwards.
        /// </summary>
        public void toggleCloudSavePanel (bool status) {
            panelCloudSave.SetActive (status);

            if (PlayerPrefs.GetInt ("logedIn") == 1) {
                toggleSaveLoadPanel (true);
            } else {
                toggleSigninSignUpPanel (true);
            }
        }

        /// <summary>
        /// Each toggle hides all four inner panels first, so at most one is visible.
        /// </summary>
        public void toggleSignInPanel (bool status) {
            disableAllPanel ();
            panelSiginIn.SetActive (status);
        }

        public void toggleSignUpPanel (bool status) {
            disableAllPanel ();
            panelSignUp.SetActive (status);
        }

        public void toggleSaveLoadPanel (bool status) {
            disableAllPanel ();
            panelSaveLoad.SetActive (status);
        }

        public void toggleSigninSignUpPanel (bool status) {
            disableAllPanel ();
            panelSiginSignUp.SetActive (status);
        }

        #region SAVE & LOAD
        public void SaveData () {
            StartCoroutine (IEsaveData ());
        }

        IEnumerator IEsaveData () {
            // Without stored credentials nothing is sent and no message is shown.
            if (!string.IsNullOrEmpty (userid) && !string.IsNullOrEmpty (userpass)) {
                userdata = JsonUtility.ToJson (GM.Data.SaveData);

                form = new WWWForm ();

                form.AddField ("command", "save");
                form.AddField ("userid", userid);
                form.AddField ("userpass", userpass);
                form.AddField ("userdata", userdata);

                download = new WWW (url, form);
                yield return download;

                Debug.Log ("log : " + download.text);
                // Success is judged only by the absence of a transport error, not by the reply
                // text.
                if (string.IsNullOrEmpty (download.error)) {
                    GM.Notif.ShowNotification ("Data successfully saved to the Server !", 1f);
                } else {
                    GM.Notif.ShowNotification ("Error !", 1f);
                }
            }
        }

        public void LoadData () {
            StartCoroutine (IEloadData ());
        }

        /// <summary>
        /// Unlike saving, this sends the held credentials even when they are empty.
        /// </summary>
        IEnumerator IEloadData () {
            form = new WWWForm ();

            form.AddField ("command", "load");
            form.AddField ("userid", userid);
            form.AddField ("userpass", userpass);

            download = new WWW (url, form);
            yield return download;

            // The reply is applied only when there is no error and the text isn't exactly the
            // compared literal. A successful load replaces the local save, writes it out and shows
            // the restart prompt.
            if (string.IsNullOrEmpty (download.error) && !download.text.Equals ("empty  ")) {
                GM.Data.SetSaveData (JsonUtility.FromJson<SaveData> (download.text));
                GM.Data.SaveGameData ();
                LoadedRestart.SetActive (true);
            }
            Debug.Log ("log : " + download.text);

        }
        #endregion

        #region SIGNUP & SIGNIN
        public void SignUp () {
            StartCoroutine (IESignUp ());
        }

        IEnumerator IESignUp () {
            email = signUp_email.text;
            pass1 = signUp_pass1.text;
            pass2 = signUp_pass2.text;

            // Only the two password fields are compared before posting.
            if (pass1.Equals (pass2)) {
                form = new WWWForm ();

                form.AddField ("command", "signup");
                form.AddField ("userid", email);
                form.AddField ("userpass", pass1);

                download = new WWW (url, form);
                yield return download;

                // Substrings are checked in order, so a reply containing "signup" counts as
                // success even if it also contains "exist".
                if (download.text.Contains ("signup")) {
                    toggleSignInPanel (true);
                    GM.Notif.ShowNotification ("Register Success !", 1f);
                } else if (download.text.Contains ("exist")) {
                    GM.Notif.ShowNotification ("this Email already Registered", 1f);
                } else {
                    GM.Notif.ShowNotification ("Error !", 1f);
                }

                Debug.Log ("log : " + download.text);
            } else {
                GM.Notif.ShowNotification ("Password didn't match !", 1f);
            }

        }

        public void SignIn () {
            StartCoroutine (IESignIn ());
        }

        IEnumerator IESignIn () {
            userid = signIn_email.text;
            userpass = signIn_pass.text;

            // The three pairs of checks test the same condition. An empty email or password skips
            // the request without any message.
            if ((!string.IsNullOrEmpty (userid) && !string.IsNullOrEmpty (userpass)) && (userid != string.Empty && userpass != string.Empty) && (!userid.Equals (string.Empty) && !userpass.Equals (string.Empty))) {
                form = new WWWForm ();

                form.AddField ("command", "signin");
                form.AddField ("userid", userid);
                form.AddField ("userpass", userpass);

                download = new WWW (url, form);
                yield return download;

                // Any reply containing "logedin" counts as a successful login.
                if (download.text.Contains ("logedin")) {
                    PlayerPrefs.SetInt ("logedIn", 1);
                    PlayerPrefs.SetString ("userid", userid);
                    PlayerPrefs.SetString ("userpass", userpass);
                    toggleSaveLoadPanel (true);
                    GM.Notif.ShowNotification ("Login Success !", 1f);
                } else {
                    // On failure the fields are cleared, while PlayerPrefs keep whatever
                    // credentials and logged-in flag they held before.
                    userid = string.Empty;
                    userpass = string.Empty;
                    GM.Notif.ShowNotification ("Email & Password didn't match !", 1f);
                }

                Debug.Log ("log : " + download.text);
            }
        }

        /// <summary>
        /// Clears the flag and credentials in both PlayerPrefs and the fields. Closing the panel
        /// then switches on the sign-in/sign-up inner panel, because the flag is now 0.
        /// </summary>
        public void SignOut () {
            PlayerPrefs.SetInt ("logedIn", 0);
            PlayerPrefs.SetString ("userid", string.Empty);
            PlayerPrefs.SetString ("userpass", string.Empty);

            userid = string.Empty;
            userpass = string.Empty;
            toggleCloudSavePanel (false);

            GM.Notif.ShowNotification ("Log Out Success !", 1f);

        }
        #endregion
    }
}
