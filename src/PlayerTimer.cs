/*
 * Runs the local player's countdown and decides the match when it runs out. While timerStarted is
 * set, Update lowers timeLeft, shows it in the object named timer and saves it to PlayerPrefs. At
 * zero it blows up the local player, tells the others and freezes every player by RPC, and three
 * seconds later the master client sends the loser to Defeat and the other player to Win. The same
 * Update also ends inverted controls after invertedDuration seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon;

public class PlayerTimer : Photon.MonoBehaviour
{
    private GameObject showExplosion;
    private GameObject cameraView;

    public float timeLeft = 90.0f;
    public bool timerStarted = false;

    public bool invertedControls = false;
    private float invertedRuntime;
    public float invertedDuration = 10f;

    // Use this for initialization
    void Start()
    {
        cameraView = TrapSingleton.Instance.deathCamera;
        showExplosion = TrapSingleton.Instance.explosionParticals;
    }

    // Update is called once per frame
    void Update()
    {
        if (timerStarted)
        {
            timeLeft -= Time.deltaTime;
            // Saved every frame under the key timer while the countdown runs.
            PlayerPrefs.SetFloat("timer", timeLeft);
            if (timeLeft <= 0)
            {
                explode();
                this.timerStarted = false;

                photonView.RPC("MessageAll", PhotonTargets.Others, "" + PhotonNetwork.playerName + " has run out of time");

                GameObject.Find("timer").GetComponent<Text>().text = "00:00";
                photonView.RPC("FreezePlayers", PhotonTargets.All);
                Invoke("delayForFeedback", 3f);
          
            }
            else
            {
                // Format 0,0.00 keeps at least two integer digits and two decimals with digit
                // grouping, so 5.5 becomes 05.50 and 90 becomes 90.00.
                string timer = string.Format("{0:0,0.00}", timeLeft);
                GameObject.Find("timer").GetComponent<Text>().text = timer;
            }
           // This block sits inside the timerStarted check, so inverted controls only count down
           // while the timer runs.
           if (invertedControls)
            {
                if (!GameManager.Instance.player.GetComponent<ThirdPersonUserControl>().invertedControls)
                {
                    GameManager.Instance.player.GetComponent<ThirdPersonUserControl>().invertedControls = true;
                }
                // With invertedDuration 10, the flag and the player's controls return to normal on
                // the first frame at or past 10 seconds.
                invertedRuntime += Time.deltaTime;
                if (invertedRuntime >= invertedDuration)
                {
                    invertedControls = false;
                    invertedRuntime = 0;
                    setInvertedControls(invertedControls);
                }
            }
        }

    }

    [PunRPC]
    public void FreezePlayers() {
        GameManager.Instance.player.GetComponent<ThirdPersonUserControl>().FreezeAllMotorFunctions();
    }

    public void setInvertedControls(bool active) {
        GameManager.Instance.player.GetComponent<ThirdPersonUserControl>().invertedControls = active;
    }

    private void ToDefeatScreen()
    {
        SceneManager.LoadScene("Defeat");
    }

    void explode()
    {
        PhotonNetwork.Instantiate(showExplosion.name, this.transform.position, this.transform.rotation, 0);
        Instantiate(cameraView, this.transform.position, this.transform.rotation);

        GameManager.Instance.player.GetComponent<ThirdPersonUserControl>().FreezeAllMotorFunctions();
        // The player is shrunk to a hundredth of its size rather than destroyed.
        GameManager.Instance.player.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
        GameManager.Instance.onDeath(GameManager.Instance.player.GetPhotonView().viewID);
    }

    public void delayForFeedback() {
        
        // This runs on the client whose time ran out, so that client always loses: a non-master
        // asks the master to run MasterWin, and a master runs MasterLose itself.
        if (!PhotonNetwork.isMasterClient)
        {
            photonView.RPC("MasterWin", PhotonTargets.MasterClient);
        }
        else {
            MasterLose();
        }
    }

    [PunRPC]
    public void MessageAll(string msg) {
       GameManager.Instance.messageManager.DisplayMessage(msg, false);
    }

    public void addTime(float time)
    {
        this.timeLeft += time;
    }

    public void removeTime(float time)
    {
        this.timeLeft -= time;
    }

    [PunRPC]
    public void MasterWin() {
        photonView.RPC("ToScene_Defeat", PhotonTargets.Others);
        ToScene_Win();
    }

    [PunRPC]
    public void MasterLose()
    {
        photonView.RPC("ToScene_Win", PhotonTargets.Others);
        ToScene_Defeat();
    }

    [PunRPC]
    public void ToScene_Win() {
        SceneManager.LoadScene("Win");
        PhotonNetwork.LeaveRoom();
    }

    [PunRPC]
    public void ToScene_Defeat()
    {
        SceneManager.LoadScene("Defeat");
        PhotonNetwork.LeaveRoom();
    }

    

}
