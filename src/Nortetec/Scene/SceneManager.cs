/*
 * Keeps a history of loaded scene names and moves through it: Load opens a scene and records it
 * with the stack rule GetStackType picks, and Back reopens the previous entry or quits the
 * application. Subclasses can hook PreloadActions before each load and choose a stack rule per
 * scene. A SceneInfoShareInternal is swapped on each level load, so data put before a load is what
 * the new scene reads.
 */
using System;
using System.Collections.Generic;

namespace Nortetec.Scene
{
    public class StackBubble : SceneStackType
    {
        /// <summary>
        /// Example: with [A, B, C], loading B gives [A, C, B]; only the first match is moved.
        /// </summary>
        public void Stack(List<String> sceneStack, string scene)
        {
            for (int i=0; i<sceneStack.Count; i++)
            {
                if (sceneStack[i].Equals(scene))
                {
                    sceneStack.RemoveAt(i);
                    break;
                }
            }
            sceneStack.Add(scene);
        }
    }

    public class StackPush : SceneStackType
    {
        /// <summary>
        /// Example: with [A, B], loading A gives [A, B, A].
        /// </summary>
        public void Stack(List<String> sceneStack, string scene)
        {
            sceneStack.Add(scene);
        }
    }
    
    public class SceneManager : SingletonMonoBehaviour<SceneManager>
	{
        public static readonly SceneStackType BUBBLE = new StackBubble();

        public static readonly SceneStackType PUSH = new StackPush();

        private List<String> sceneStack = new List<string>();

        public void Load(String next)
        {
            PreloadActions(next);
            UnityEngine.Application.LoadLevel(next);
            GetStackType(next).Stack (sceneStack, next);
        }
        
        public void Back ()
        {
            // Example: with [A, B, C] the top C is removed and B, at count - 2, is loaded and
            // stays on top without being pushed again; with one entry or none the application
            // quits.
            var index = sceneStack.Count;
            if (index <= 1)
            {
                UnityEngine.Application.Quit();
                return;
            }
            sceneStack.RemoveAt (index-1);
            var previous = sceneStack[index - 2];
            PreloadActions(previous);
            UnityEngine.Application.LoadLevel(previous);
        }
        
        private SceneInfoShareInternal _sceneInfo = new SceneInfoShareInternal ();
        public SceneInfoShare sceneInfo 
        { 
            get {
                return _sceneInfo;
            }    
        }
        
        protected virtual void PreloadActions (String next)
        {    
        }
        
        protected virtual object GetScenes()
        {
            return null;
        }
        
        protected virtual SceneStackType GetStackType(String scene)
        {
            return BUBBLE;
        }
    
	    protected override void Init ()
	    {
	        var scenes = GetScenes();
	        CheckIntegrity(scenes);
	    }
	    
	    private void CheckIntegrity (object scenes)
	    {
	    }       
        
        /// <summary>
        /// Called by Unity after each level load; swapping here makes values put before Load or
        /// Back readable in the new scene.
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            _sceneInfo.ClearData();
        }
	}
}
