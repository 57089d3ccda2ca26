/*
 * Base for models, with an empty constructor and an overridable Initialize hook.
 */
using UnityEngine;

namespace CalbeTia 
{
    public class ModelBase
    {
        public ModelBase()
        {
        }

        public virtual void Initialize()
        {
        }
    }
}
