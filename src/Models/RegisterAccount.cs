/*
 * Carries an email, password and token as plain settable properties.
 */
namespace SolmeZa.Models
{
    public class RegisterAccount
    {
        public string email { get; set; }
        
        public string password { get; set; }
        
        public string token { get; set; }
      
    }
}
