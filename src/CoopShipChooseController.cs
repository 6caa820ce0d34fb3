/*
 * Posts the chosen coop proposal id to the coop/choose endpoint and passes the answer to
 * OnShipChoose subscribers. Only OK, Conflict and NotAcceptable responses reach the event, so
 * listeners must check result.response to tell success from an expected refusal.
 */
using System.Collections.Generic;
using System.Net;
using UnityEngine;

public static class CoopShipChooseController
{
    public delegate void ShipChooseHandler(NetworkResult result);
    public static event ShipChooseHandler OnShipChoose;

    public static void SendShipChooseRequest(string id)
    {
        Debug.Log(">>>>> Ship Choose request sent <<<<<");

        Dictionary<string, string> _dic = new Dictionary<string, string>();
        _dic.Add("proposalId", id);
        SendRequestWrapper.Send(AppController.instance.baseURL + "coop/choose", Toolbox.ConvertDicToKeyValueString(_dic), SendShipChooseRequest_CallBack, Request.RequestType.POST, true);
    }

    private static void SendShipChooseRequest_CallBack(NetworkResult result)
    {
        // Any other status is only logged and no event fires; for example, a 500 response leaves
        // subscribers without any callback.
        if (result.response != HttpStatusCode.OK && !IsInForSeenErrors(result.response))
        {
            Debug.LogWarning("Choose coop ship response is unforeseen. Network response is: " + result.response);
            return;
        }

        if (OnShipChoose != null)
        {
            OnShipChoose(result);
        }
    }

    private static bool IsInForSeenErrors(HttpStatusCode response)
    {
        return response == HttpStatusCode.Conflict || response == HttpStatusCode.NotAcceptable;
    }
}
