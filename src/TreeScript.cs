/*
 * Tracks a tree's health under damage. On the first hit the tree is swapped for an impostor
 * through ManageShadowOnTerrain, each hit plays a shrink-and-bounce tween, and the tree is
 * destroyed over the network once health drops below zero.
 */
using DG.Tweening;
using Photon;
using UnityEngine;

public class TreeScript : UnityEngine.MonoBehaviour
{
    public int id;
    public float maxHealth;
    [SerializeField] float Health = 150;
    private bool Impostor;
    Vector3 startScale;
    Tweener tweener;
    private void OnDestroy()
    {
        if (!Impostor)
        {
            ManageShadowOnTerrain.DeleteTree(id);
        }
    }
    private void Awake()
    {
        maxHealth = Health;
    }
    public void Damage(float amount, bool isMyPlayer)
    {
        // This runs on the first hit only, and it also stops OnDestroy from calling DeleteTree a
        // second time.
        if (!Impostor)
        {
            ManageShadowOnTerrain.DeleteTree(id);
            ManageShadowOnTerrain.CreateImpostor(gameObject, id);
            startScale = transform.localScale;
            Impostor = true;
        }
        DOTween.Kill(transform);
        transform.localScale = startScale * 0.8f;
        tweener = transform.DOScale(startScale, 1).SetEase(Ease.OutElastic);
        Health -= amount;
        // Health of exactly zero still survives.
        if (Health < 0)
        {
            var view = GetComponent<PhotonView>();
            // Ownership is taken first so that this client can call PhotonNetwork.Destroy.
            view.TransferOwnership(PhotonNetwork.player);
            PhotonNetwork.Destroy(view);
        }
        else if (isMyPlayer)
        {
            GuiManager.instance.ShowTreeHealth(Health / maxHealth, transform, transform.position + Vector3.up * 1.5f, false, false);
        }
    }
}
