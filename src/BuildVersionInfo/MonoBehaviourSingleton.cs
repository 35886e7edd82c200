/*
 * Generic base giving a MonoBehaviour a static Instance. The getter reuses the first instance that
 * woke or can be found, and otherwise creates a new GameObject named after the type. The first
 * instance to run Awake is registered and kept across scene loads; later ones leave it in place.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace BuildVersionInfo
{
	public class MonoBehaviourSingleton< TSelfType > : MonoBehaviour
		where TSelfType : MonoBehaviour
	{
		static TSelfType m_Instance;
	    
		public static TSelfType Instance
		{
			get
			{
				if( m_Instance == null )
				{
					m_Instance = ( TSelfType )FindObjectOfType( typeof( TSelfType ) );
	
					if( m_Instance == null )
					{
						m_Instance = new GameObject( typeof( TSelfType ).Name ).AddComponent< TSelfType >();
					}
				}
	
				return m_Instance;
			}
			
		}

		protected virtual void Awake ()
		{
			if( m_Instance == null )
			{
				m_Instance = GetComponent< TSelfType >();
				DontDestroyOnLoad( gameObject );
			}
		}
		
		public void Init(){}
	}
}
