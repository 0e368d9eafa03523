/*
 * Serializable data holders for the Unity Inspector: per-food generation settings and serve
 * counts, a condition text with its ID, and the UI text, object and animator that display one
 * condition.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GenerateFoodList
{
    public int generateFoodID;
    public float generateFoodPercent;
    public int generateDisFoodCount;
    public int generateFavFoodCount;
    public bool isRelateToCustomer;
    public int foodserveCount;
}

[System.Serializable]
public class TextConditions
{
    public string textCondition;
    public int conditionID;
}

[System.Serializable]
public class TextConditionsUI
{
    public Text textConditionsUIText;
    public GameObject textConditionsUIObj;
    public Animator textConditionsUIAnim;
}
