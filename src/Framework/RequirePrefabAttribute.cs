/*
 * Marks a view class with its prefab path; Inherited = true lets subclasses reuse the base class's
 * path.
 */
using System;

namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// 界面预制体的路径，MonoView.Create&lt;T&gt;() 按它加载
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class RequirePrefabAttribute : System.Attribute
    {
        public RequirePrefabAttribute(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }
    }
}
