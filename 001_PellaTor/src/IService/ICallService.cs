/*
 * Contract with one method, which places a phone call to the given number.
 */
namespace PellaTor.IService
{
    public interface ICallService
    {
        void MakePhoneCall(string phoneNumber);
    }
}
