/*
 * Keys of the local user table: each member's number is the primary key of the TUser row that
 * holds that field. Renumbering would misread rows already stored.
 */
namespace PellaTor.Class
{
    public enum e_User
    {
        Id = 0,
        Email = 1,
        Name = 2,
        LastName = 3,
        Password = 4,
        FacebookId = 5,
        Img = 6,
        Img_Thumb = 7,
        Token = 8,
        Gender = 9,
        Phone = 10,
        Address = 11,
        City = 12,
        Zip = 13,
        Id_Country = 14,
        Country_Name = 15,
        Country_Code = 16
    }
}
