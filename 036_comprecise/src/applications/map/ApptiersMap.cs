using System;
using System.Collections;
using System.Drawing;
using com.precise.applications.draw;
using com.precise.shared.BaseControls;
using System.Xml;

namespace com.precise.applications.map
{
	/// <summary>
	/// Panel that builds an application's tiers as draggable items from XML and draws arrows for
	/// the connections between them.
	/// </summary>
	public class ApptiersMap : PrecisePanel
	{
		/// <summary>
		/// application type id name
		/// </summary>
		string m_name;

		/// <summary>
		/// big icons or small icons
		/// </summary>
		bool m_big;

		/// <summary>
		/// list all the apptiers by id
		/// </summary>
		Hashtable m_starsById;

		/// <summary>
		/// the infrastructure technologies to be ignored
		/// </summary>
		Hashtable m_infrastructureTiers;

		/// <summary>
		/// the custom control with the drag and drop ability
		/// and also connections (arrows) and menus
		/// </summary>
		DragAndDrop m_dragAndDrop;

		public ApptiersMap(XmlNode xml,bool big, bool enableApptierClick)
		{
			//Load Constants
			m_big = big;
			this.BorderStyle = System.Windows.Forms.BorderStyle.None;

			m_dragAndDrop = new DragAndDrop(null, big, enableApptierClick);
			this.Controls.Add(m_dragAndDrop);

			//fit the size
			this.Size = m_dragAndDrop.Size;

			//start from 0,0
			m_dragAndDrop.Location = new Point(0, 0);

			// With null XML the panel stays empty and m_name and both tables stay null, so
			// GetApptier must not be called.
			if(xml != null)
			{
				//application type
				m_name =  xml.Attributes["application-type"].Value;
				XmlNode apptiersNode = xml.SelectSingleNode("apptiers");

				//build the datastructure
				//because is more complicated to draw using the xml
				//the arrows are based on the apptier id
				int total = apptiersNode.SelectNodes("apptier").Count;
				// The array is sized from the same "apptier" query that FillAppTiers walks, so
				// each node fills exactly one slot.
				ApptierData[] apptiers = new ApptierData[total];
				FillAppTiers(apptiersNode, apptiers);

				//draw the apptiers 'stars'
				DrawStars(big, apptiers);

				//draw the arrows using the stars
				DrawConnections(xml);				
			}
		}

		private void FillAppTiers(XmlNode xml, ApptierData[] apptiersData)
		{		
			int i = 0;

			foreach(XmlNode apptierNode in xml.SelectNodes("apptier"))
			{
				ApptierData apptier = new ApptierData(apptierNode);
				//store
				apptiersData[i] = apptier;
				
				//next
				i++;
			}
		}

		/// <summary>
		/// draw the apptier connections using the apptier stars
		/// by id
		/// </summary>
		/// <param name="application"></param>
		private void DrawConnections(XmlNode application)
		{
			string producer;
			string consumer;
			ItemApptier producerApptier;
			ItemApptier consumerApptier;
			ItemArrow arrow;

			foreach(XmlNode connectionNode in application.SelectNodes("connection"))
			{
				//address
				producer =  connectionNode.Attributes["producer"].Value;
				consumer =  connectionNode.Attributes["consumer"].Value;

				//validate
				producerApptier = GetApptier(producer);
				consumerApptier = GetApptier(consumer);

				// A null from GetApptier means an infrastructure tier hidden on the small map, so
				// no arrow is drawn for that connection.
				if(producerApptier == null	|| consumerApptier == null)
				{
					//Connections involving Infrastructure tiers do not appear on this
					//visual map of the applications		
				}
				else
				{
					//create connection
					arrow = new ItemArrow(m_dragAndDrop, consumerApptier, producerApptier, m_big);
					m_dragAndDrop.AddItem(arrow);
					// Arrow images get their position only after the arrow has been added, from
					// where the two tiers already are.
					arrow.ImagesUpdateLocation();
				}
			}			
		}

		private ItemApptier GetApptier(string id)
		{
			// A Hashtable returns null for a missing key rather than throwing, which is what the
			// null check relies on.
			ItemApptier apptier = (ItemApptier) m_starsById[id];

			if(apptier == null)
			{
				//one of the tier excluded from the graph?
				if (m_infrastructureTiers.ContainsKey(id))
				{
					return null;
				}
				else
				{
					// An id that is neither drawn nor a known hidden infrastructure tier means the
					// XML refers to an apptier it does not define.
					throw new Exception("invalid application configuration, cannot locate apptier id " + id);
				}
			}
			else
			{
				return apptier;
			}			
		}

		/// <summary>
		/// draw the stars
		/// each star has an id on the tag
		/// </summary>
		private void DrawStars(bool big, ApptierData[] apptiers)
		{
			//start
			m_starsById = new Hashtable();
			m_infrastructureTiers = new Hashtable();

			for(int i=0; i < apptiers.Length; i++)
			{
				ApptierData apptierData = apptiers[i];

				//ignore infrstructure techonlogy tiers (helper tiers)
				if(apptierData.IsInfrastructureTechnology)
				{
					// Infrastructure tiers are left off only on the small map; their ids are
					// recorded so connections to them are skipped instead of throwing.
					if(!m_big)
					{
						//ignore on the small map
						m_infrastructureTiers[apptierData.Id] = apptierData.Id;
						continue;
					}
					else
					{
						//but show on the big ones
					}
				}

				//get the image
				string image = apptierData.GetImageApptier(m_big);
							
				ItemApptier apptierDraw = m_dragAndDrop.AddApptier(
					apptierData.Technology, 
					apptierData.Id, 
					apptierData.Name, 
					false, 
					false, 
					image,
					apptierData.X,
					apptierData.Y
					);

				//store by id
				m_starsById[apptierData.Id] = apptierDraw;
			}
		}

		/// <summary>
		/// get name application-type
		/// in the 'cache' control is used as a data-base
		/// because each app type contains its own drawings
		/// </summary>
		public string getName()
		{
			return m_name;
		}

		/// <summary>
		/// convert the coordinate from percentage values
		/// across to real size
		/// </summary>
		/// <param name="percentPoint">percentages x,y</param>
		/// <param name="drawSize">real size</param>
		/// <returns></returns>
		public static Point GetLocationByPercent(Point percentPoint, Size drawSize)
		{
			//Get X relative
			Point realPoint = new Point((percentPoint.X * drawSize.Width) / 100, (percentPoint.Y * drawSize.Height) /100);
			return realPoint;
		}

		public static Point GetPercentByLocation(Point realPoint, Size drawSize)
		{
			// A zero width or height throws DivideByZeroException. The result truncates, so
			// converting to and from percent can lose up to one unit of the original value.
			Point percentPoint = new Point((realPoint.X * 100) / drawSize.Width, (realPoint.Y * 100) / drawSize.Height);
			return percentPoint;
		}

		public DragAndDrop GetDragAndDrop()
		{
			return m_dragAndDrop;
		}
	}
}
