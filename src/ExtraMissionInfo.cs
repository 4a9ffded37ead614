/*
 * Holds four mission description strings in a static array, read by index.
 */
using UnityEngine;

public class ExtraMissionInfo : MonoBehaviour 
{
    public static string[] missionDesc = new string[]{"增加一次飞踢机会", "对不会爆血的boss使用ak47直接击杀boss", "增加一次处决机会", "90度快速下劈技能"};
}
