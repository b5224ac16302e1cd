/*
 * Keeps a stack of open UI forms and parents them under a scene object found by name in Awake. The
 * first request for a form loads its prefab from Resources, and later requests reuse the same
 * cached instance. pushForm and pushPopForm first look for the form already on the stack and fall
 * back to the cache. Both then hide the form, apply an optional argument and show it again.
 * PopForm removes the top form and reveals the one beneath, and callers reach all of this through
 * the static Instance set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvroNex;

namespace GaldeLio
{
	public class FormMgr : MonoBehaviour
	{
		private static FormMgr mInstance = null;

		private GameObject mRoot;

		/// <summary>
		/// Only the top form is meant to be visible: pushForm hides the previous top before
		/// pushing, and PopForm re-shows the new top after popping.
		/// </summary>
		private Stack<Form> mFormStack = new Stack<Form>(); //正在打开的界面列表, 最上层位打开的界面
		
		/// <summary>
		/// Keyed by "Form/" plus the form name, which is also the GameObject's name, so
		/// GetFormFromStack and IsTopFormInStackByName can match it by substring.
		/// </summary>
		private Dictionary<string, GameObject> mCacheForms = new Dictionary<string, GameObject>(); //在缓存中的界面

		public static FormMgr Instance
		{
			get { return mInstance; }
		}

		void Awake(){
			mInstance = this;
			mRoot = GameObject.Find("GameUIRoot");
			if(mRoot == null){
				Debug.Log("there is no gameUIRoot here!");
				return;
			}
		}

		void Start () {
		}

		public GameObject GetRoot()
		{
			return mRoot;
		}

		//-----------------------------界面打开关闭规则控制------------------------------
	
		public Form pushForm(string formName, FormParamter arg = null)
		{
			// Looking on the stack first means reopening a form brings back the existing instance
			// instead of stacking a second copy.
			Form form = GetFormFromStack(formName);
			if (form == null)
			{
				form = GetFreeInCache("Form/" + formName);
				if (form == null) {
					return null;
				}
				Form preform = GetTopForm ();
				if (preform != null)
                {
					if (preform.isPopForm)
                    {
						PopForm ();
						return preform;
					}
                    else
                    {
                        GetTopForm().Show(false);
					}
				}
				mFormStack.Push (form);
			} 
			// For a form that was already open this pops and hides everything above it; e.g. stack
			// Login, Store, Popup and pushForm("Store") leaves Login, Store. A freshly pushed form
			// is already on top, so nothing is popped.
			PopFormUntilName (formName);

            // Each push runs a hide, then setup, then show cycle, even when the form was already
            // visible, so the argument is applied while it is hidden.
            form.Show(false);
			if(arg != null){
				form.SetupArg(arg);
			}
			form.Show(true);
			return form;
		}
		
		/// <summary>
		/// Unlike pushForm, the form underneath is not hidden, and the new form is marked
		/// isPopForm, a flag that pushForm checks on the current top.
		/// </summary>
		public Form pushPopForm(string formName, FormParamter arg = null)
		{
			Form form = GetFormFromStack(formName);
			if(form == null){
				form = GetFreeInCache("Form/" + formName);
				if (form == null) {
					return null;
				}
				form.isPopForm = true;
				mFormStack.Push(form);
			}
			form.Show(false);
			if(arg != null){
				form.SetupArg(arg);
			}
			form.Show(true);
			return form;
		}
		
		private Form GetFormFromStack(string formName)
		{
			if(mFormStack.Count>0)
			{
				// Stack enumeration runs from top to bottom, so the topmost form whose name
				// contains formName is returned.
				foreach(Form f in mFormStack)
				{
					if(f.name.Contains(formName))
					{
						return f;
					}
				}
			}
			return null;
		}
		
		private void PopFormUntilName(string formName){
			// Stops when the named form is on top or the stack has emptied; if the name is nowhere
			// in the stack, every form is popped and hidden.
			while(!IsTopFormInStackByName(formName)){
				Form formobj = mFormStack.Pop();
				if (formobj != null) {
					formobj.Show(false);
				}
				if (mFormStack.Count == 0) {
					Debuger.Log ("#=====ERROR:FormStack is empty!======");
					break;
				}
			}
		}

		public bool IsTopFormInStackByName(string formName)
		{
			if(mFormStack.Count > 0 && mFormStack.Peek().name.Contains(formName))
			{	
				return true;
			}
			return false;
		}
		
		public Form PopForm()
		{			
			if (mFormStack.Count == 0) {
				return null;
			}
			Form payloadForm = mFormStack.Pop ();
			if (payloadForm != null) {
				payloadForm.Show(false);
				Form topform = GetTopForm();
				if (topform != null) {
					topform.Show(true);
				}
				return payloadForm;
			}
			return null;
		}
		
		public void PopForm(string formName)
		{
			// Pops only when the named form is the top one; otherwise nothing changes. The ad
			// callbacks rely on this to close LoadingForm.
			if(IsTopFormInStackByName(formName)){
				PopForm();
			}
		}
		
		public Form GetTopForm()
		{
			return (mFormStack.Count > 0 ? mFormStack.Peek() : null);
		}
		

		public Form GetFreeInCache(string cellPrefabName)
		{
			GameObject cell = null;
			// On a miss, loads "Prefab/Form/<name>", instantiates it under the root and caches it;
			// a failed load returns null and caches nothing.
			if (!mCacheForms.TryGetValue(cellPrefabName, out cell))
			{
				UnityEngine.Object prefab = Resources.Load("Prefab/" + cellPrefabName);
				if(prefab == null){
					return null;
				}
				cell = NGUITools.AddChild(GetRoot(), prefab as GameObject);
				if (cell == null){
					return null;
				}
				cell.name = cellPrefabName;
				mCacheForms[cellPrefabName] = cell;
			}
			// The instance is handed back inactive, so it stays hidden until the caller's
			// Show(true).
			if (cell.activeSelf) {
				cell.SetActive(false);
			}
			Form form = cell.GetComponent<Form>();
			return form;
}
	}
}
