/*
 * Checks a proposed device nickname and returns the first rule it breaks, or None when it passes
 * all of them. The checks run in a fixed order: hyphens at the edges, double hyphens, allowed
 * characters, length, a match against the current user's and known devices' nicknames, and finally
 * a lookup in the hosts file. Because the first failing check wins, reordering them changes which
 * error the user sees.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MediatR;
using BrareVan.LibTelio;
using BrareVan.LibTelio.Common;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.DeviceManagement
{
    internal class DeviceNicknameValidator(IMeshnetDeviceRepository meshnetDeviceRepository) : IDeviceNicknameValidator
    {
        private const string DoubleHyphensRegexExpression = "^(?!.*--).*$"; // makes no double hyphens in a row possible
        private const string GlobalNicknameRegexExpression = "^[a-zA-Z0-9]+(?:-[a-zA-Z0-9]+)*$"; // makes a single word possible, or multiple words with hyphens with no hyphens on the edges

        private const int MeshnetPeerDeviceNicknameLength = 25;
        private readonly IMeshnetDeviceRepository _meshnetDeviceRepository = meshnetDeviceRepository;
        private readonly IMeshnetHostsFileUtils _hostsUtil = new MeshnetHostsFileUtils();

        /// <summary>
        /// "a--b" passes the edge check, so it returns DoubleHyphens even though the global pattern
        /// would also reject it; "-a" returns StartsOrEndsWithHyphen before either pattern runs.
        /// </summary>
        public async Task<NicknameValidationError> GetError(string nickname)
        {
            if (nickname.EndsWith("-") || nickname.StartsWith("-"))
            {
                return NicknameValidationError.StartsOrEndsWithHyphen;
            }
            else if(!Regex.IsMatch(nickname, DoubleHyphensRegexExpression))
            {
                return NicknameValidationError.DoubleHyphens;
            }
            else if (!Regex.IsMatch(nickname, GlobalNicknameRegexExpression))
            {
                return NicknameValidationError.ContainsIllegalCharacters;
            }
            else if (nickname.Length > MeshnetPeerDeviceNicknameLength)
            {
                return NicknameValidationError.TooLong;
            }
            else if (await NicknameAlreadyExists(nickname))
            {
                return NicknameValidationError.AlreadyExists;
            }
            else if (NicknameCollidesWithDnsRecords(nickname))
            {
                return NicknameValidationError.CollidesWithDnsRecord;
            }
            return NicknameValidationError.None;
        }

        private async Task<bool> NicknameAlreadyExists(string nickname)
        {
            var devices = await _meshnetDeviceRepository.GetDevices();
            var meshnetUserNickname = _meshnetDeviceRepository.CurrentMeshnetUser;
            var devicesNicknames = devices.Select(x => x.Nickname).ToArray();

            // The comparison ignores case, so "Laptop" collides with an existing "laptop".
            return meshnetUserNickname.Nickname.Equals(nickname, StringComparison.OrdinalIgnoreCase) || devicesNicknames.Contains(nickname, StringComparer.OrdinalIgnoreCase);
        }

        private bool NicknameCollidesWithDnsRecords(string nickname)
        {
            Result<bool> res = _hostsUtil.IsDomainMapped(nickname);

            // A failed hosts lookup counts as no collision rather than as an error.
            return res.IsSuccess && res.Value;
        }
    }
}
