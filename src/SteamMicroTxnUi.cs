/*
 * Holds a product ID field and an endpoint field, and makes the endpoint field read-only when the
 * component starts.
 */
using TheInfiniteBlack.Unity;
using UnityEngine;
using UnityEngine.UI;


public class SteamMicroTxnUi : MonoBehaviour {


   public InputField productIdInput;

   public InputField endpointInput;

   void Start ()
   {
      endpointInput.readOnly = true;
   }


    public void OnStartTxn()
    {
        var required = productIdInput.text;
    }

}
