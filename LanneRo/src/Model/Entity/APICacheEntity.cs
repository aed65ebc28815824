/*
 * Holds an object alongside a reflected method, with no behavior of its own.
 */
using System.Reflection;

namespace LanneRo.Model.Entity
{
    public class APICacheEntity
    {
        public APICacheEntity() { }
        public object obj { get; set; }
        public MethodInfo method { get; set; }
    }
}
