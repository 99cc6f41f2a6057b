/*
 * Before the inherited melee soldier death runs, swaps deathRs's materials for fresh copies of the
 * first six deathMaterials, which must hold at least six entries.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class AssassinAI : MeleeSoldierAi
{
    public Renderer deathRs;
    public Material[] deathMaterials;

    public override void Death()
    {
        for (int i = 0; i < deathRs.materials.Length; i++)
        {
            deathRs.materials = new Material[6] {  new Material(deathMaterials[0]), new Material(deathMaterials[1]), new Material(deathMaterials[2]), new Material(deathMaterials[3]), new Material(deathMaterials[4]), new Material(deathMaterials[5]) };
        }

        base.Death();
    }
}
