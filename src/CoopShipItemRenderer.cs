/*
 * Displays one cooperative ship proposal as a list row: its required products, finish score, an
 * optional tribe tag and a floating ship picture. SetData stores the proposal, derives the
 * reserved flag from the assigned tribe id, fills the visuals, then restarts the ship tween.
 * Reserved ships only bob, while free ones also rock side to side. Awake must run before the first
 * SetData because the reset step restores the position cached there. OnDisable stops every tween
 * and pending invoke on the object.
 */
using System.Collections.Generic;
using Thrift;
using UnityEngine;
using UnityEngine.UI;

public class CoopShipItemRenderer : BaseItemRenderer {
    public Image tribeTag;
    public Image shipImage;
    public TextLocalization score;
    public TextLocalization tribeName;
    public ListUI requirementsList;
    public GameObject waitingImageObject;

    /// <summary>
    /// Cached in Awake. Each restart puts the image back here, so bobbing, which is measured from
    /// the current y, does not drift from one SetData to the next.
    /// </summary>
    private Vector3 startingShipPos;
    private ShipItemRendererData data;
    private bool _isReserved;
    private float shipAnimationDuration = 2f;
    private float shipAnimationRotationDegree = 12f;
    private float shipAnimationHeight = 3f;
    public bool isReserved { get { return _isReserved; } }

    void Awake() {
        startingShipPos = shipImage.transform.localPosition;
    }

    public override void SetData(object _data) {
        data = _data as ShipItemRendererData;
        // Any nonzero tribe id counts as reserved; zero means the ship is still free.
        _isReserved = (data.shipProposal.AssignedToTribeId != 0);
        SetAppearance();
        StartShipAnimaton();
    }

    private void SetAppearance() {
        waitingImageObject.SetActive(data.waitingMode);

        fillRequirementsList();
        score.SetText(false, _localization.GetNumbers(data.shipProposal.FinishScore, false));
        // The tag stays hidden in waiting mode, even for a reserved ship.
        tribeTag.gameObject.SetActive(isReserved && !data.waitingMode);
        if (isReserved) {
            tribeTag.color = _coopManager.GetTribeTagColorById(data.shipProposal.AssignedToTribeId);
            tribeName.SetText(false, _coopManager.GetTribeNameById(data.shipProposal.AssignedToTribeId));
        }
    }


    private void fillRequirementsList() {
        // Each product entry becomes one Requirement built from its key and value, and assigning
        // the list hands the rows to the requirements ListUI.
        System.Collections.ArrayList requirements = new System.Collections.ArrayList();
        foreach (KeyValuePair<int, int> product in data.shipProposal.Products) {
            requirements.Add(new Requirement(product.Key, product.Value));
        }

        requirementsList.data = requirements;
    }


    private void StartShipAnimaton() {
        // Stopping and resetting first keeps tweens from piling up when SetData is called again on
        // a live row.
        ResetShipAnimation();
        if (!_isReserved) {
            // Free ship: it tilts to +12 degrees at once, starts swinging after half a period (1 s
            // with the 2 s duration) and bobs 3 units up and down.
            UpdateShipEulerAngles(shipAnimationRotationDegree);
            Invoke("StartRotateAnimation", shipAnimationDuration * 0.5f);

            StartMoveAnimation(shipAnimationHeight);
        } else {
            // A reserved ship bobs half as far, 1.5 units, and never swings.
            StartMoveAnimation(shipAnimationHeight / 2f);
        }
    }

    private void StartMoveAnimation(float height) {
        // Bobs between y - height and y + height. After the reset, y is the cached start, so a
        // start of 0 with height 3 ping-pongs between -3 and 3 every 2 s. The update callback is
        // looked up by its name string.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", shipImage.transform.localPosition.y - height,
            "to", shipImage.transform.localPosition.y + height,
            "time", shipAnimationDuration,
            "onUpdate", "UpdateShipPosition",
            "looptype", iTween.LoopType.pingPong,
            "easeType", iTween.EaseType.easeInOutCubic));
    }

    private void StartRotateAnimation() {
        // Swings the z angle between +12 and -12 degrees, ping-ponging every 2 s.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", shipAnimationRotationDegree,
            "to", -shipAnimationRotationDegree,
            "time", shipAnimationDuration,
            "onUpdate", "UpdateShipEulerAngles",
            "looptype", iTween.LoopType.pingPong));
    }

    private void UpdateShipPosition(float y) {
        shipImage.transform.localPosition = new Vector3(shipImage.transform.localPosition.x, y, shipImage.transform.localPosition.z);
    }

    private void UpdateShipEulerAngles(float degree) {
        // Sets world rather than local rotation and clears x and y.
        shipImage.transform.eulerAngles = new Vector3(0f, 0f, degree);
    }

    private void StopShipAnimation() {
        // Both steps are needed. Without CancelInvoke, a pending swing start would still fire
        // after a reset and rock a ship that is now reserved.
        CancelInvoke("StartRotateAnimation");
        iTween.Stop(gameObject);
    }

    private void ResetShipAnimation() {
        StopShipAnimation();
        shipImage.transform.localPosition = startingShipPos;
        UpdateShipEulerAngles(0f);
    }

    void OnDisable() {
        StopShipAnimation();
    }

    public CoopShipProposal GetShipProposal() {
        return data.shipProposal;
    }
}
