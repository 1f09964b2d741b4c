/*
 * Keeps the explosive doll's loaded state and the on-screen doll and recharge buttons in step as
 * the player touches, hides, releases or fires it. hasAmmunition and ammunitionGraphics change
 * together in the charge and waste methods. While the player is hidden, the start button shows
 * without its first child. Out of hiding, that child is visible too. The recharge button is
 * offered only while the doll is empty and a rewarded recharge ad was ready.
 */
using UnityEngine;

public class ExplosiveDollTakeable : TakeableObject
{
    public bool videoAvailable = false;
    public GameObject ammunitionGraphics;
    public bool hasAmmunition = false;

    public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
    {
        // videoAvailable is sampled only on touch; the hide callbacks reuse this stored value.
        videoAvailable = AdsManager.instance.isRewardedAdReady("rechargedoll");

        if (PlayersManager.instance.GetCurrentController().isHidden)
        {
            if (hasAmmunition)
            {
                GameUIController.instance.startDollButton.SetActive(true);
                GameUIController.instance.startDollButton.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                GameUIController.instance.startDollButton.SetActive(false);
                // The recharge button is only switched on here, never off, so it keeps its
                // previous state when no ad is ready.
                if (!hasAmmunition && videoAvailable)
                {
                    GameUIController.instance.rechargeGunButton.SetActive(true);
                }
            }
        }
        else
        {
            if (hasAmmunition)
            {
                GameUIController.instance.startDollButton.SetActive(true);
                GameUIController.instance.startDollButton.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                GameUIController.instance.startDollButton.SetActive(false);
                if (!hasAmmunition && videoAvailable)
                {
                    GameUIController.instance.rechargeGunButton.SetActive(true);
                }
            }
        }
        base.Touched(byPlayer, trapPlayer);
    }

    /// <summary>
    /// On leaving hiding, a loaded doll gets its start button's first child back.
    /// </summary>
    public override void OnExitHide()
    {
        if (hasAmmunition)
        {
            GameUIController.instance.startDollButton.SetActive(true);
            GameUIController.instance.startDollButton.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            GameUIController.instance.startDollButton.SetActive(false);
            if (!hasAmmunition && videoAvailable)
            {
                GameUIController.instance.rechargeGunButton.SetActive(true);
            }
        }
        base.OnExitHide();
    }

    /// <summary>
    /// On entering hiding, a loaded doll keeps its start button but hides the button's first child.
    /// </summary>
    public override void OnEnterHide()
    {
        if (hasAmmunition)
        {
            GameUIController.instance.startDollButton.SetActive(true);
            GameUIController.instance.startDollButton.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            GameUIController.instance.startDollButton.SetActive(false);
            if (!hasAmmunition && videoAvailable)
            {
                GameUIController.instance.rechargeGunButton.SetActive(true);
            }
        }
        base.OnEnterHide();
    }

    /// <summary>
    /// Both release paths clear the doll's buttons before the base handling, and they leave
    /// hasAmmunition unchanged.
    /// </summary>
    public override void OnReleaseItem()
    {
        GameUIController.instance.startDollButton.SetActive(false);
        GameUIController.instance.rechargeGunButton.SetActive(false);
        base.OnReleaseItem();
    }

    public override void Release()
    {
        GameUIController.instance.startDollButton.SetActive(false);
        GameUIController.instance.rechargeGunButton.SetActive(false);
        base.Release();
    }

    /// <summary>
    /// Dying also clears the explode button, which the other release paths leave alone.
    /// </summary>
    public override void ReleaseOnDied()
    {
        GameUIController.instance.startDollButton.SetActive(false);
        GameUIController.instance.explodeButton.SetActive(false);
        GameUIController.instance.rechargeGunButton.SetActive(false);
        base.ReleaseOnDied();
    }

    /// <summary>
    /// Reward path for the recharge ad: it loads the doll, shows the start button to match the
    /// hiding state, and removes the recharge offer.
    /// </summary>
    public void ChargeAmmnunitionWithVideo()
    {
        ammunitionGraphics.SetActive(true);
        hasAmmunition = true;
        if (PlayersManager.instance.GetCurrentController().isHidden)
        {
            GameUIController.instance.startDollButton.SetActive(true);
            GameUIController.instance.startDollButton.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            GameUIController.instance.startDollButton.SetActive(true);
            GameUIController.instance.startDollButton.transform.GetChild(0).gameObject.SetActive(true);
        }
        GameUIController.instance.rechargeGunButton.SetActive(false);
    }

    /// <summary>
    /// Loads the doll without touching the UI, so the buttons reflect the change only on the next
    /// touch or hide change.
    /// </summary>
    public void ChargeAmmnunitionByChilds()
    {
        ammunitionGraphics.SetActive(true);
        hasAmmunition = true;
    }

    public void WastedAmmunition()
    {
        ammunitionGraphics.SetActive(false);
        hasAmmunition = false;
    }

    /// <summary>
    /// Firing while loaded empties the doll, spawns an explosion at its position, and offers
    /// recharge only if an ad is ready at that moment. Firing while empty goes straight to the
    /// base.
    /// </summary>
    public override void OnStartFire()
    {
        if (hasAmmunition)
        {
            WastedAmmunition();
            PrefabReferences.instance.CreateExplosion(transform.position);
            GameUIController.instance.startDollButton.SetActive(false);
            GameUIController.instance.rechargeGunButton.SetActive(AdsManager.instance.isRewardedAdReady("rechargedoll"));
        }
        base.OnStartFire();
    }
}
