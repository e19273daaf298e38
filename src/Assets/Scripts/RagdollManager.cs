/*
 * Holds inspector-assigned impact and bone sounds, shadow and bone prefabs, and a bone material,
 * with no behavior.
 */
using UnityEngine;

public class RagdollManager : SingletonScript<RagdollManager>
{
    public AudioClip[] hitClips;
    public AudioClip boneBreakClip, slidingClip;

    public AudioClip[] carHitClips;
    public AudioClip[] constructionHitClips;

    public GameObject shadowPrefab, bonePrefab;

    public Material boneMaterial;
}
