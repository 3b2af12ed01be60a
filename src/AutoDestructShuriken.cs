/*
 * Polls the attached ParticleSystem every half second after enable and, once IsAlive(true) finds
 * no live particles in it or its children, destroys the object or, with OnlyDeactivate set, only
 * deactivates it.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;
 
    #region Monobehaviour
 
    void OnEnable()
    {
        // The coroutine is started by its string name, so renaming CheckIfAlive breaks this call
        // without a compile error.
        StartCoroutine("CheckIfAlive");
    }
 
    #endregion
 
    #region Coroutine
 
    IEnumerator CheckIfAlive ()
    {
        ParticleSystem ps = this.GetComponent<ParticleSystem>();
 
        while(ps != null)
        {            
            yield return new WaitForSeconds(0.5f);
            if(!ps.IsAlive(true))
            {
                if(OnlyDeactivate)
                {
                    this.gameObject.SetActive(false);
                }
                else
                    GameObject.Destroy (this.gameObject);
                    
                break;
            }
        }        
    }
 
    #endregion
}
