/*
 * Holds static floor, wall and other size values shared across the program. SetSceneSize fills
 * every value except the isRotate and isMove flags with 1000 for scene size 0, and leaves them
 * unchanged for any other input.
 */
using UnityEngine;

public class SceneModeUVSize : MonoBehaviour
{
    public int sceneSize;

   public static int floor_width = 0;
    public static int floor_height = 0;

    public static int Wall_width = 0;
    public static int Wall_height = 0;

    public static int yaoxian_width;

    public static int bjq_width;
    public static int bjq_height;


    public static bool isRotate = false;
    public static bool isMove = false;

    public static void SetSceneSize(int _sceneSize)
    {

        switch (_sceneSize)
        {
            case 0:
             floor_width = 1000;
                floor_height = 1000;
                Wall_width = 1000;
                Wall_height = 1000;
                yaoxian_width = 1000;
                bjq_width = 1000;
                bjq_height = 1000;
                break;

        }

    }
}
