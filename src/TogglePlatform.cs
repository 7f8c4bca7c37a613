/*
 * Makes a platform solid and visible only while it is on. It starts off, and SetState fades
 * _Enabled over 0.3 seconds while switching the collider at once.
 */
using UnityEngine;
using DG.Tweening;

public class TogglePlatform : MonoBehaviour
{
    public Material material;
    MeshRenderer _renderer;
    MeshCollider _collider;
    void Start()
    {
        _renderer = GetComponent<MeshRenderer>();
        // Reading renderer.material afterwards gives a per-renderer instance, so fades affect only
        // this platform.
        _renderer.material = material;
        _renderer.material.SetFloat("_Enabled", 0f);
        _collider = GetComponent<MeshCollider>();
        _collider.enabled = false;
    }

    public void SetState(bool on)
    {
        _renderer.material.DOFloat(on ? 1 : 0, "_Enabled", 0.3f).SetEase(on ? Ease.OutQuad : Ease.InQuad);
        // The collider switches at once while the visual fade is still running.
        _collider.enabled = on;
    }
}
