/*
 * Holds inspector-assigned boost sound clips and crash audio crumbs, with no behavior.
 */
using UnityEngine;

public class MotorcycleManager : SingletonScript<MotorcycleManager>
{
    public AudioClip boostStartClip, boostClip, boostEndClip;

    public AudioCrumb[] carHitCrumbs;
    public AudioCrumb[] constructionHitCrumbs;
}
