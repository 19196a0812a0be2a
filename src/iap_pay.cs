/*
 * Turns clicks on purchase buttons into a browser payment. Update casts a ray from the UI camera
 * and matches the hit object against twelve buttons, and do_iap resets player_data_download's
 * countdown fields and opens the payment page. One second after the page opens,
 * player_data_download is asked to refresh the player's money.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class iap_pay : MonoBehaviour
{
    public GameObject mask;
    public string paypal_pay_url;
    /// <summary>
    /// Parallel to iap_button_all: button i buys product_id_all[i].
    /// </summary>
    public string[] product_id_all;

    public GameObject[] iap_button_all;
    public Camera camera_ui;

    public player_data_download player_data_download;

    public virtual void Start()
    {

    }

    public virtual void Update()
    {

        Ray cameraRay = camera_ui.ScreenPointToRay(Input.mousePosition);
        RaycastHit cameraCast = new RaycastHit();
        // The ray is cast every frame, reaches 100 units, and acts only on the frame the left
        // button goes down.
        if (Physics.Raycast(cameraRay, out cameraCast, 100) && Input.GetMouseButtonDown(0))
        {
            // Indices 0 to 11 are compared in order, so iap_button_all needs at least twelve
            // entries for the chain to reach the later buttons, and entries past 11 never trigger
            // a purchase.
            if (cameraCast.collider.gameObject == iap_button_all[0])
                do_iap(0);
            else if (cameraCast.collider.gameObject == iap_button_all[1])
                do_iap(1);
            else if (cameraCast.collider.gameObject == iap_button_all[2])
                do_iap(2);
            else if (cameraCast.collider.gameObject == iap_button_all[3])
                do_iap(3);
            else if (cameraCast.collider.gameObject == iap_button_all[4])
                do_iap(4);
            else if (cameraCast.collider.gameObject == iap_button_all[5])
                do_iap(5);
            else if (cameraCast.collider.gameObject == iap_button_all[6])
                do_iap(6);
            else if (cameraCast.collider.gameObject == iap_button_all[7])
                do_iap(7);
            else if (cameraCast.collider.gameObject == iap_button_all[8])
                do_iap(8);
            else if (cameraCast.collider.gameObject == iap_button_all[9])
                do_iap(9);
            else if (cameraCast.collider.gameObject == iap_button_all[10])
                do_iap(10);
            else if (cameraCast.collider.gameObject == iap_button_all[11])
                do_iap(11);
        }
    }

    public virtual void do_iap(int id)
    {
        // Sets the pause flag, shows the mask, and resets the download timer to 10 and the counter
        // to 1 before the browser opens.
        check_pause.allow_pause = 1;
        mask.SetActive(true);
        player_data_download.time_left = 10;
        player_data_download.count_num = 1;
        StartCoroutine(paypal_pay(id));
    }

    public virtual IEnumerator paypal_pay(int id)
    {
        yield return new WaitForSeconds(0.1f);
        // For example, player 12, product p1 and server 2 give
        // paypal_pay_url?player_id=12&product=p1&server_id=2.
        string new_url = paypal_pay_url + "?" + "player_id=" + player_data.player_id + "&" + "product=" + product_id_all[id] + "&" + "server_id=" + player_data.player_server_id;
        Application.OpenURL(new_url);
        // The refresh runs as a coroutine on player_data_download, so it lives on that component
        // rather than on this one.
        yield return new WaitForSeconds(1);
        player_data_download.StartCoroutine(player_data_download.refresh_player_money());
    }

    public virtual void Main()
    {
    }
}
