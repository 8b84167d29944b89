/*
 * Loads build scene 0 during Awake whenever no Preload component can be found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Misc
{
    public class ForcePreload : MonoBehaviour
    {
        void Awake()
        {
            if(FindObjectOfType<Preload>() == null)
            {
                SceneManager.LoadScene(0);
            }
        }
    }
}
