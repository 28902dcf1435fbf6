/*
 * Contract for device services: reading the phone number, requesting and checking permissions,
 * showing short or long toasts, saving a location file, and checking or enabling GPS. Async
 * members return tasks for the caller to await.
 */
using System.Threading.Tasks;

namespace PellaTor.IService
{
    public interface IFunctionService
    {
        string GetPhoneNumber();

        void SetLocationAccess();

        void SetPhoneStateAccess();

        void SetFileAccess();

        void SetMessageAccess();

        void SetCallPhoneAccess();

        Task<bool> CheckAccess(PellaTor.Class.e_Permission permissioncode);

        void ToastAlertShort(string text);

        void ToastAlertLong(string text);

        Task SaveLocationFile();

        void SetAllAccess();

        Task<bool> IsGPSActive();

        Task SetGPSIntent();
    }
}
