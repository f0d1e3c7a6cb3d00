/*
 * Lazily builds one shared T on the first read of Instance or Self and calls Init only at that
 * creation, when T implements ISingleton.
 */
using UnityEngine;

namespace Cyrivan
{
	public abstract class Singleton<T> where T : class, new()
	{
		private static T instance;

		protected Singleton()
		{

		}

		public static T Self
		{
			get
			{
				return Instance;
			}
		}

		//static triggered once when accessing the config AA.Self.AAA
		public static T Instance
		{
			get{
				if(instance == null)
				{
					instance = new T();

					ISingleton inst = instance as ISingleton;
					if(inst != null)
						inst.Init();
				}

				return instance;
			}
			protected set{
				instance = value;
			}

		}
	}
}
