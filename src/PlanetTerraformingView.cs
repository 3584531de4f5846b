/*
 * Reports a planet's terraforming research: the progress value, what one research unit is worth,
 * and the first ship class the planet cannot yet build, with its profile picture. Show sets the
 * dialog subtitle and draws at once, Update redraws every frame while active, and Hide clears the
 * labels and unloads the picture before deactivating.
 */
using Newtonsoft.Json;
using Spellbook.Unity.SBUI;
using System;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using TheInfiniteBlack.Library.Entities;

public class PlanetTerraformingView : MonoBehaviour {
    public UILabel researchProgressLabel;
    public UILabel nextUnlockLabel;
    public UILabel researchUnitValue;
    public ShipProfileTexture shipProfile;
    public string viewTitle;

    public PlanetDialogContext dialogContext { get; set; }

    private void UpdateVisuals() {
        if (dialogContext == null || dialogContext.planet == null) {
            return;
        }

        // Keeps one to seven decimals; for example, 3 shows as "3.0" and 0.125 as "0.125".
        researchProgressLabel.text = string.Format("{0:0.0#####}", dialogContext.planet.Progress);
        researchUnitValue.text = string.Format("1 Research Unit (RU) = {0}", dialogContext.planet.Class.ResearchUnitProgressValue());
        // int.MinValue marks that no locked class was found.
        int firstLocked = int.MinValue;
        // Scans classes 0 to 18 in order, so the earliest unbuildable class is reported as the
        // next unlock.
        for  (int i=0; i<19; i++) {
            if (!dialogContext.planet.Class.CanBuildShip((ShipClass)i)) {
                firstLocked = i;
                break;
            }   
        }

        // Reached only when all 19 classes are buildable, so there is no picture to show.
        if (firstLocked == int.MinValue) {
            nextUnlockLabel.text = "-= All Unlocked =-";
            shipProfile.Hide();
        }
        else {
            ShipClass shipClass = (ShipClass)firstLocked;
            nextUnlockLabel.text = shipClass.ToString();
            shipProfile.Show(shipClass);
        }
    }

    private void ResetVisuals() {
        researchProgressLabel.text = string.Empty;
        nextUnlockLabel.text = string.Empty;
        researchUnitValue.text = string.Empty;
        shipProfile.Unload();
    }

    public void Show() {
        gameObject.SetActive(true);
        dialogContext.dialogSubtitleText = viewTitle;
        UpdateVisuals();
    }

    public void Hide() {
        ResetVisuals();
        gameObject.SetActive(false);
    }

    void Update() {
        UpdateVisuals();
    }
}
