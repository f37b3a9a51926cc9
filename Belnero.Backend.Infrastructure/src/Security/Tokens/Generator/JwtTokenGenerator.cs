/*
 * Issues a signed bearer token for a user. The subject, email, name and current company become
 * claims, and the token is signed with HMAC-SHA256 using the key, issuer and audience from
 * JwtOptions.
 */
using Belnero.Backend.Domain.Security.Tokens;
using Belnero.Shared.Response.User;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;

namespace Belnero.Backend.Infrastructure.Security.Tokens.Generator
{
    public class JwtTokenGenerator : IJwtTokenGenerator
    {
        private readonly JwtOptions _options;
        public JwtTokenGenerator(JwtOptions options)
        {
            _options = options;
        }

        public string Generate(ResponseUser user)
        {
            var now = DateTime.UtcNow;

            // A user with no current company still gets a company_id claim, which holds an empty
            // string.
            var claims = new List<Claim>
        {
            new Claim(JwtRegisteredClaimNames.Sub, user.UserIdentifier.ToString()),
            new Claim("email", user.Email),
            new Claim("name", user.Name),
            new Claim("company_id", user.CurrentCompanyId?.ToString() ?? string.Empty)
        };

            // A null role list produces a token with no role claims. Each role name otherwise
            // becomes its own claim of the type that the bearer setup reads as roles.
            if (user.Roles != null) {
                foreach (var role in user.Roles) {
                    claims.Add(new Claim(ClaimTypes.Role, role.Name));
                }
            }
            

            var key = new SymmetricSecurityKey(
                Encoding.UTF8.GetBytes(_options.SigningKey));

            var credentials = new SigningCredentials(
                key,
                SecurityAlgorithms.HmacSha256);

            // The token is valid from the moment it is issued until ExpirationTimeMinutes later.
            // For example, a 60-minute setting on a token issued at 10:00 UTC means it is refused
            // from 11:00, since validation allows no clock skew.
            var jwt = new JwtSecurityToken(
                issuer: _options.Issuer,
                audience: _options.Audience,
                claims: claims,
                notBefore: now,
                expires: now.AddMinutes(_options.ExpirationTimeMinutes),
                signingCredentials: credentials);

            return new JwtSecurityTokenHandler().WriteToken(jwt);
        }

        
    }
}
