/*
 * Holds one application tier read from an XML element and derives display state from it. The
 * constructor reads the attributes, each of them mandatory except technology. It then computes the
 * OS and infrastructure flags and the step status. GetImageApptier picks an image resource name
 * from the same instance count and flags.
 */
using System.Xml;
using static com.precise.applications.leftbar.StepDetails;
using com.precise.shared.Shared;

namespace com.precise.applications.map
{
	public class ApptierData
	{
		public string	Id;
		public int		X;
		public int		Y;
		public string	Name;
		public string	Tooltip;
		public string	Technology;
		public string	Sdk;
		public int		InstancesCount;
		public bool		HasActionItems;
		public bool		HasRecommend;
		public bool		HasCluster;
		public bool		EnableAdopt;
		public bool		Enabled;
		public bool		IsOs;
		public bool		IsInfrastructureTechnology;
		public bool		IsForceInstanceView;
		public StepStatus StepStatus;
	
		public ApptierData(XmlNode xml)
		{
			this.Id				= XmlUtility.GetAttributeMandatory			(xml,"id");
			this.Sdk			= XmlUtility.GetAttributeMandatory			(xml,"sdk");
			this.X				= XmlUtility.GetAttributeMandatoryAsInt		(xml,"x");
			this.Y				= XmlUtility.GetAttributeMandatoryAsInt		(xml,"y");
			this.Name			= XmlUtility.GetAttributeMandatory			(xml,"name");
			this.Tooltip		= XmlUtility.GetAttributeMandatory			(xml,"tooltip");
			this.InstancesCount = XmlUtility.GetAttributeMandatoryAsInt		(xml,"instances-count");
			this.IsForceInstanceView = XmlUtility.GetAttributeMandatoryAsBool (xml,"force-instance-view");
			this.HasActionItems = XmlUtility.GetAttributeMandatoryAsBool	(xml,"action-items");
			this.HasRecommend	= XmlUtility.GetAttributeMandatoryAsBool	(xml,"recommend");
			this.EnableAdopt	= XmlUtility.GetAttributeMandatoryAsBool	(xml,"enable-adopt");
			this.Enabled		= XmlUtility.GetAttributeMandatoryAsBool	(xml,"enabled");
			this.Technology		= XmlUtility.GetAttribute					(xml,"technology");
			this.HasCluster	= XmlUtility.GetAttributeMandatoryAsBool	(xml,"cluster-exist");

			this.IsOs = false;
			// A null Technology leaves IsOs and IsInfrastructureTechnology false; only the exact,
			// case-sensitive codes OS and VC set them.
			if (Technology != null && Technology == "OS")
			{
				this.IsOs = true;
			}

			this.IsInfrastructureTechnology = false;
			if (Technology != null &&
				(Technology == "OS"
				||
				Technology == "VC"))
			{
				this.IsInfrastructureTechnology = true;
			}
			
			updateStepStatus();
		}

		/// <summary>
		/// Later checks override earlier ones, so the priority is RECOMMEND, then ACTION_ITEM, then
		/// FULL, then EMPTY. For example, 3 instances with action items and no recommendation give
		/// ACTION_ITEM, and 0 instances with a recommendation give RECOMMEND.
		/// </summary>
		private void updateStepStatus()
		{
			StepStatus = StepStatus.EMPTY;

			if (this.InstancesCount > 0)
			{
				StepStatus = StepStatus.FULL;
			}

			if (this.HasActionItems)
			{
				StepStatus = StepStatus.ACTION_ITEM;
			}

			if (this.HasRecommend)
			{
				StepStatus = StepStatus.RECOMMEND;
			}
		}

		public override string ToString()
		{
			return Id + " " + Name;
		}

		public string GetImageApptier(bool isBig)	//Return the name of the apptier image
		{
			// Small images ignore the instance count and all the flags.
			if (!isBig)
			{
				return "map_apptier_small";
			}

			if (InstancesCount == 0)
			{
				// With no instances, action items take precedence, so a tier with both flags still
				// gets the empty action image.
				if (HasActionItems)
				{
					return "map_apptier_empty_action";
				}
				
				if (HasRecommend)
				{
					return "map_apptier_empty_recommend";
				}

				return "map_apptier_empty";
			}
			else //instanceCount > 0
			{
				if (HasActionItems)
				{
					// With instances, the two flags together get their own combined image, unlike
					// the empty case.
					if (HasRecommend)
					{
						return "map_apptier_full_action_recommend";
					}
					
					return "map_apptier_full_action";
				}
				
				if (HasRecommend)
				{
					return "map_apptier_full_recommend";
				}

				return "map_apptier_full";
			}			
		}
	}
}
