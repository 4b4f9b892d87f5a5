/*
 * Receives callbacks with the integer result of the storage-write and coarse-location permission
 * requests.
 */
namespace AppodealAds.Unity.Common {
	public interface IPermissionGrantedListener {
		void writeExternalStorageResponse(int result);

		void accessCoarseLocationResponse(int result);
	}
}
