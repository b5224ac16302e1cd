/// <summary>
/// 自定义事件系统
/// </summary>

using System;
using System.Collections;
using System.Collections.Generic;


namespace MeltaVo
{
	/// <summary>
	/// 事件类
	/// </summary>
	public class MPEventArgs  
	{
		/// <summary>
		/// AddNewEvent(MPETypes) uses this to queue at most one event of each type between Update
		/// calls.
		/// </summary>
		public MPETypes Type;
   
		/// <summary>
		/// 参数
		/// </summary>
		private ArrayList m_Params = null;
		public ArrayList Params{
			get{
				if (m_Params == null)
				{
					// The list is created on first access, so events that never touch Params
					// allocate nothing.
					m_Params = new ArrayList();
				}
				return m_Params;
			}
		}
	}

	/// <summary>
	/// 事件管理器
	/// </summary>
	public class MPEventManager
	{
		private static MPEventManager mInstance=new MPEventManager();
		public static MPEventManager Instance{get{return mInstance;}}
	
		//完整事件，事件集合
		public delegate void OnEventHandler(MPEventArgs args);//完整版回调
		public OnEventHandler onMPEvent;//完整事件集合


		/// <summary>
		/// 事件队列缓存(主线程)
		/// </summary>
		private Queue<MPEventArgs> mEventsQueue = new  Queue<MPEventArgs>();//事件队列缓存

		/// <summary>
		/// 防止重複的MPEmsg事件处理
		/// </summary>
		private HashSet<MPETypes> mpeTypeSets = new HashSet<MPETypes> ();
		/// <summary>
		/// 移除某个物体的所有事件．
		/// </summary>
		/// <param name="obj">需要移除的对象.</param>
		public void RemoveAllMPEventHandlerOfObj(Object obj)
		{
			if (onMPEvent == null)
			{
				return;
			}

			//清空，避免出现问题
			m_toRemoveHandlers.Clear();

			// Matching handlers are collected first and removed afterwards, so no handler is taken
			// off the delegate while its invocation list is still being walked; the match compares
			// each handler's Target with obj.
			Delegate[] ds = onMPEvent.GetInvocationList();
			for (int i = 0; i < ds.Length; i++)
			{
				if (obj == ds[i].Target)
				{

					m_toRemoveHandlers.Add((OnEventHandler)ds[i]);
				}
			}
			for (int i = 0; i < m_toRemoveHandlers.Count; i++)
			{
				onMPEvent -= m_toRemoveHandlers[i];
			}

			m_toRemoveHandlers.Clear();
		}

		private List<OnEventHandler> m_toRemoveHandlers = new List<OnEventHandler>();

		/// <summary>
		/// 记录事件回调到对应的对象上
		/// </summary>
		/// <param name="obj">创德的对象.</param>
		/// <param name="handler">事件回调函数.</param>
		public void AddEventHandlerOfObj(System.Object obj, OnEventHandler handler) {

			if(onMPEvent!=null){
				Delegate[] ds = onMPEvent.GetInvocationList();
				if(ds!=null && ds.Length>0){
					for (int i = 0; i < ds.Length; i++){
						// A new handler is ignored when any registered handler already has the
						// same target object, even if the new one is a different method, so each
						// object holds at most one handler.
						if (obj == ds[i].Target){
							return;
						}
					}
					onMPEvent+=handler;
				}
			}else{
				onMPEvent+=handler;
			}
		}
		
		/// <summary>
		/// 添加一个事件
		/// </summary>
		/// <param name="nTypes">N types.</param>
		public void AddNewEvent(MPETypes nTypes)
		{
			if (mpeTypeSets.Contains (nTypes)) {
				return;
			}
			mpeTypeSets.Add (nTypes);
			MPEventArgs args = new MPEventArgs();
			args.Type = nTypes;
			mEventsQueue.Enqueue(args);
		}

		/// <summary>
		/// 添加一个事件
		/// </summary>
		public void AddNewEvent(MPEventArgs args)
		{
			mEventsQueue.Enqueue(args);
		}

		/// <summary>
		/// 清除缓冲区中事件.主线程
		/// </summary>
		public void Update()
		{
			// The type set is reset before draining, so a type raised by a handler during this
			// loop is queued and handled in this same call but cannot be queued again until the
			// next Update.
			mpeTypeSets.Clear ();
			while (mEventsQueue.Count>0)
			{
				MPEventArgs args = mEventsQueue.Dequeue();
				ProcessMPEvent(args);
				// Every subscriber receives every event and has to filter on Type itself.
				if (onMPEvent != null)
					onMPEvent(args);
			}
			mEventsQueue.Clear ();
		}

		//处理基础事件部分，如游戏暂停，游戏继续等．
		private void ProcessMPEvent(MPEventArgs args){

		}
	}

}
