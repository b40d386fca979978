/*
 * Gives the Spine animation the skeleton data asset stored under "skel" in the entity data and
 * re-initialises it.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using UnityEngine;

using _FilterValuesHelper = Mimenia.SDK._FilterValuesHelper;

public class SkeletonHandle : MonoBehaviour, IEntityView
{
	public SkeletonAnimation Skeleton;

	private void Reset()
	{
		// Unity calls Reset in the editor to fill Skeleton from this object.
		this.Skeleton = this.GetComponent<SkeletonAnimation>();
	}

	#region Implementation of IEntityView
	public void Init(EntityBase _base, EntityData _data)
	{
		this.Skeleton.skeletonDataAsset = _FilterValuesHelper.GetValue<SkeletonDataAsset>(_data, "skel", null);
		this.Skeleton.Reset();
	}
	#endregion
}
