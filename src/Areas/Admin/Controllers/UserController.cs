/*
 * Serves the admin area's user management, letting an admin list, create, edit and delete accounts
 * and choose which menus each user may see. Every account lives in two places: the ASP.NET
 * Identity store, reached through UserManager and the context, and an extended profile written
 * through the BLL User class. Create, edit and delete each touch Identity first and the profile
 * second. Edit hands a user id to UserDetails through TempData, and UserDetails keeps it for the
 * form's postback. The listing grid gets its rows from Get, which filters, sorts and pages the
 * whole user list in memory and answers in DataTables JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using ZENTEVEL.Models;
using ZENTEVEL.BLL;
using ZENTEVEL.BE;
using ZENTEVEL.Utilities;
using ZENTEVEL.BE.ViewModel;
using DataTables.Mvc;
using System.IO;
using System.Net;
using System.Data;
using System.Data.Entity;
using ZENTEVEL.Controllers;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    /// <summary>
    /// Admin-area controller; the context field backs role lists, user lookups and transactions,
    /// while account changes go through UserManager.
    /// </summary>
    public class UserController : BaseController
    {
        #region Accounts/Users

        /// <summary>
        /// Initialize the context and userManager of the controller
        /// </summary>
        private ApplicationDbContext context;
        /// <summary>
        /// Set only by the injecting constructor; while null, the matching property resolves the
        /// per-request instance from OWIN.
        /// </summary>
        private ApplicationSignInManager _signInManager;
        private ApplicationUserManager _userManager;

        /// <summary>
        /// Used when MVC builds the controller without injection; it creates the context that the
        /// role lists, user lookups and transactions below rely on.
        /// </summary>
        public UserController()
        {
            context = new ApplicationDbContext();
        }

        /// <summary>
        /// Stores the given managers so the properties return them instead of the OWIN ones;
        /// context is not assigned on this path.
        /// </summary>
        public UserController(ApplicationUserManager userManager, ApplicationSignInManager signInManager)
        {
            UserManager = userManager;
            SignInManager = signInManager;
        }

        public ApplicationSignInManager SignInManager
        {
            get
            {
                // An injected instance wins; otherwise the one registered in the current request's
                // OWIN context is returned.
                return _signInManager ?? HttpContext.GetOwinContext().Get<ApplicationSignInManager>();
            }
            private set
            {
                _signInManager = value;
            }
        }

        public ApplicationUserManager UserManager
        {
            get
            {
                // Same fallback as SignInManager: injected manager first, else the per-request one
                // from OWIN.
                return _userManager ?? HttpContext.GetOwinContext().GetUserManager<ApplicationUserManager>();
            }
            private set
            {
                _userManager = value;
            }
        }

        #endregion

        /// <summary>
        /// View for user List
        /// </summary>
        /// <returns></returns>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Action Result for User Listing
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Listing()
        {
            return View();
        }

        /// <summary>
        /// Action Result for adding new user.
        /// </summary>
        /// <returns></returns>
        public ActionResult AddNew()
        {


            // Role names serve as both value and text, so the posted UserRoles is a role name,
            // which is what AddToRoleAsync takes.
            ViewBag.Name = new SelectList(context.Roles.ToList(), "Name", "Name");

            return View();
        }

        /// <summary>
        /// Add User Information to database.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="postedFile"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> AddNew(RegisterViewModel model, HttpPostedFileBase postedFile)
        {
            try
            {
                // The sign-in user and its role are kept only if the profile is saved too.
                using (DbContextTransaction transaction = context.Database.BeginTransaction())
                if (ModelState.IsValid)
                {
                    // The Identity account is created first because its generated Id becomes the
                    // profile's UserID below.
                    var user = new ApplicationUser() { UserName = model.UserName, Email = model.Email };
                    // CreateAsync hashes the password and runs Identity's validators; on failure
                    // its errors go to AddErrors and the form is shown again.
                    var result = await UserManager.CreateAsync(user, model.Password);
                    if (result.Succeeded)
                    {
                        await UserManager.AddToRoleAsync(user.Id, model.UserRoles); // Inserting in UserIdentityRoles

                        #region Extended Profile of User
                        ZENTEVEL.BLL.User _BLL = new ZENTEVEL.BLL.User();
                        UserBE objUserBE = new UserBE();
                        objUserBE.UserName = user.UserName;
                        objUserBE.Email = user.Email;
                        // The Identity Id is a GUID string parsed here; an id that is not a GUID
                        // would throw and land in the catch.
                        objUserBE.UserID = new Guid(user.Id); //Getting ID of last inserted User
                        objUserBE.Password = model.Password;
                        objUserBE.FirstName = model.FirstName;
                        objUserBE.LastName = model.LastName;
                        objUserBE.PhoneNo = model.Phone;

                        // The MIME type comes from the file extension only, e.g. "me.PNG" maps to
                        // image/png and is saved, while "cv.pdf" maps to application/pdf and is
                        // skipped silently, leaving Image unset.
                        if (postedFile != null && postedFile.ContentLength > 0
                            && MimeMapping.GetMimeMapping(Path.GetFileName(postedFile.FileName)).StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                        {
                            // For a file posted as C:\pics\me.png, GetFileName keeps "me.png", so
                            // the stored name is "<UserID>_me.png".
                            string fileName = objUserBE.UserID + "_" + Path.GetFileName(postedFile.FileName); // named per user, so one user's photo never replaces another's
                            if (!string.IsNullOrEmpty(fileName))
                            {
                                objUserBE.Image = fileName;
                            }
                            string path = Path.Combine(Server.MapPath("~/Content/img/ProfilePhotos/"), fileName); //Getting Path
                            postedFile.SaveAs(path);  //Saving Image to Physical Directory  

                        }


                        // Writes the extended profile under the same UserID as the Identity
                        // account; Commit is reached only if this returns without throwing.
                        _BLL.AddUpdateUser(objUserBE);
                        transaction.Commit();
                        #endregion

                        // The area route value keeps the redirect inside the Admin area.
                        return RedirectToAction("Listing", "User", new { area = "admin" });
                    }
                    else
                    {
                        AddErrors(result);
                    }

                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the log while the user sees only a generic model
                // error.
                ZENTEVEL.Utilities.SystemMessaging.WriteToLog("Error in AddNew() method of User Controller page. ", ex);
                ModelState.AddModelError("", "Some system error occured, please contact administrator.");
            }
            // If we got this far, something failed, redisplay form
            ViewBag.Name = new SelectList(context.Roles.ToList(), "Name", "Name");
            // Reached after an invalid model, a failed CreateAsync or an exception; the role list
            // is rebuilt because ViewBag from the GET request is not carried into this one.
            return View(model);
        }

        /// <summary>
        /// Redirect To User Profile for Admin.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ActionResult Edit(string id)
        {
            // TempData survives the next request, so the id reaches UserDetails across the
            // redirect without appearing in its URL.
            TempData["UserID"] = id;

            return RedirectToAction("UserDetails", new { area = "admin" });
        }

        /// <summary>
        /// Action Result for User Profile for Admin.
        /// </summary>
        /// <returns></returns>
        public ActionResult UserDetails()
        {
            
            ZENTEVEL.BLL.User _BLL = new ZENTEVEL.BLL.User();
            try
            {
                // Empty stays the marker for "no id arrived", e.g. when UserDetails is opened
                // directly, which sends the admin back to the listing.
                Guid id = Guid.Empty;

                if (TempData["UserID"] != null)
                {
                    // The stored value must parse as a GUID; anything else throws and falls to the
                    // catch.
                    id = new Guid(TempData["UserID"].ToString());
                    TempData.Keep("UserID");        //To Keep TempData for postback

                }

                
                if (id != Guid.Empty)
                {
                    ViewBag.Name = new SelectList(context.Roles.ToList(), "Name", "Name");
                    
                    //Get Users Details from BLL
                    _BLL.GetUserDetails(id);
                    
                    // GetUserDetails fills UpdateUserDetails; if it stays null no profile was
                    // found and the admin returns to the listing.
                    if (_BLL.UpdateUserDetails != null)
                    {
                        // UserRoles is the field the POST reads as the role to assign, so seeding
                        // it with the current role keeps that role unless the admin changes it.
                        _BLL.UpdateUserDetails.UserRoles = _BLL.UpdateUserDetails.objUserDetails.RoleName;
                        // OldPassword is seeded with the stored Password value before the model
                        // goes to the view.
                        _BLL.UpdateUserDetails.objUserDetails.OldPassword = _BLL.UpdateUserDetails.objUserDetails.Password;

                        return View(_BLL.UpdateUserDetails);
                    }
                                       
                    return RedirectToAction("Listing", new { area = "admin" });
                }
                else // Id is null or empty then Redirect to Listing Page itself
                {
                    return RedirectToAction("Listing", new { area = "admin" });
                }
            }
            catch (Exception ex)
            {
                ZENTEVEL.Utilities.SystemMessaging.WriteToLog("Error in UserDetails() method of User Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
            }
            // If we got this far, something failed, redisplay form
            return View(_BLL.UpdateUserDetails);
        }

        /// <summary>
        /// Action Result for Updating User Profile.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="postedFile"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> UserDetails(UpdateUserDetails model, HttpPostedFileBase postedFile)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // At this point, the user name passed is same

                    ApplicationUser appUser = context.Users.Find(Convert.ToString(model.objUserDetails.UserId)); // Finding User in AspNetUsers Table Using Id

                    // Email and password hash are set straight on the tracked Identity entity and
                    // saved by SaveChanges below; the password is rehashed on every save, so the
                    // posted Password must hold the full password.
                    appUser.Email = model.objUserDetails.Email;
                    appUser.PasswordHash = UserManager.PasswordHasher.HashPassword(model.objUserDetails.Password); // Updating Hash Password
                    
                    // SaveChanges returns the number of rows written, which is 0 when nothing
                    // changed, so the branch below still proceeds for an unchanged user.
                    int updateResult = context.SaveChanges();
                    if (updateResult >= 0)
                    {

                        //Remove User from Role, then add again.
                        IList<string> rolesForUser = UserManager.GetRoles(Convert.ToString(model.objUserDetails.UserId)); // Finding Roles for Specific Users

                        // Every current role is removed and then only the posted role is added,
                        // e.g. a user in "Admin" and "Editor" who posts "Editor" ends up in
                        // "Editor" alone.
                        await UserManager.RemoveFromRolesAsync(Convert.ToString(model.objUserDetails.UserId), rolesForUser.ToArray()); //removing Users Roles

                        await UserManager.AddToRoleAsync(appUser.Id, model.UserRoles); // Inserting in UserIdentityRoles


                        #region Extended Profile of User
                        ZENTEVEL.BLL.User _BLL = new ZENTEVEL.BLL.User();
                        UserBE objUserBE = new UserBE();
                        objUserBE.UserName = model.objUserDetails.UserName;
                        objUserBE.Email = model.objUserDetails.Email;
                        objUserBE.UserID = new Guid(appUser.Id); //Getting ID of last inserted User
                        objUserBE.Password = model.objUserDetails.Password;
                        objUserBE.FirstName = model.objUserDetails.FirstName;
                        objUserBE.LastName = model.objUserDetails.LastName;
                        // The existing image name is carried over, so a post without a new photo
                        // keeps the old one in the profile.
                        objUserBE.Image = model.objUserDetails.Image;
                        objUserBE.PhoneNo = model.objUserDetails.Phone;

                        if (postedFile != null && postedFile.ContentLength > 0
                            && MimeMapping.GetMimeMapping(Path.GetFileName(postedFile.FileName)).StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                        {
                            string fileName = objUserBE.UserID + "_" + Path.GetFileName(postedFile.FileName); // named per user, so one user's photo never replaces another's
                            if (!string.IsNullOrEmpty(fileName))
                            {
                                objUserBE.Image = fileName;
                            }
                            string path = Path.Combine(Server.MapPath("~/Content/img/ProfilePhotos/"), fileName); //Getting Path
                            postedFile.SaveAs(path);  //Saving Image to Physical Directory  
                            model.objUserDetails.Image = objUserBE.Image;
                            ModelState.Remove("objUserDetails.Image"); // the re-shown form carries the stored name, not the posted one
                        }

                        // The same AddUpdateUser used on creation, here called with the UserID of
                        // an existing profile.
                        _BLL.AddUpdateUser(objUserBE);

                        //Showing Success Message for Edit
                        ViewBag.SuccessMessage = "User Information Updated Successfully !!";
                        // The view is rendered instead of redirecting so SuccessMessage reaches
                        // it; the role list is rebuilt because ViewBag starts empty on each
                        // request.
                        ViewBag.Name = new SelectList(context.Roles.ToList(), "Name", "Name");

                        return View(model);
                        #endregion
                    }
                    else
                    {
                        // Reached only when SaveChanges returns a negative count; the number
                        // itself becomes the model error text.
                        AddErrors(Convert.ToString(updateResult));
                    }

                }
            }
            catch (Exception ex)
            {
                ZENTEVEL.Utilities.SystemMessaging.WriteToLog("Error in UserDetails() method of User Controller page. ", ex);
                ModelState.AddModelError("", "Some system error occured, please contact administrator.");
            }
            // If we got this far, something failed, redisplay form
            ViewBag.Name = new SelectList(context.Roles.ToList(), "Name", "Name");
            // Shared exit for an invalid model or an exception; the posted model is shown again
            // with a fresh role list.
            return View(model);
        }

        /// <summary>
        /// Action Result for Deleting User.
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Delete(string UserId)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // A missing id is answered with 400 before any lookup is made.
                    if (UserId == null)
                    {
                        return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                    }

                    //Fetching User
                    ApplicationUser objAppUser = await UserManager.FindByIdAsync(UserId);

                    // Remove all user logins 
                    ICollection<IdentityUserLogin> lsLogins = objAppUser.Logins;
                    // Logins and roles are read before the transaction opens; the loops below
                    // iterate ToList copies because the removals can change the collections being
                    // read.
                    IList<string> rolesForUser = await UserManager.GetRolesAsync(UserId);

                    using (DbContextTransaction transaction = context.Database.BeginTransaction())
                    {
                        foreach (IdentityUserLogin login in lsLogins.ToList())
                        {
                            await UserManager.RemoveLoginAsync(login.UserId, new UserLoginInfo(login.LoginProvider, login.ProviderKey));
                        }
                        
                        // Remove all roles of a user 
                        if (rolesForUser.Count() > 0)
                        {
                            // Each role is removed by name, so the account is in no role when
                            // DeleteAsync runs.
                            foreach (string item in rolesForUser.ToList())
                            {
                                // item should be the name of the role 
                                await UserManager.RemoveFromRoleAsync(objAppUser.Id, item);
                            }
                        }

                        // Commit and profile deletion happen only when the Identity delete
                        // succeeds; on failure Message stays empty and the fallback below sets the
                        // error text.
                        if ((await UserManager.DeleteAsync(objAppUser)).Succeeded)
                        {
                            transaction.Commit();

                            ZENTEVEL.BLL.User objUserBLL = new ZENTEVEL.BLL.User();
                            // The profile is removed after the commit, keyed by the same GUID as
                            // the Identity account.
                            objUserBLL.DeleteUser(new Guid(UserId));
                            TempData["Message"] = "User Deleted Successfully";
                        }
                    }

                    // An empty Message here means the delete did not succeed in this request.
                    if (string.IsNullOrEmpty(Convert.ToString(TempData["Message"])))
                    {
                        TempData["Message"] = "Some system error occured, please contact administrator.";
                    }

                    return RedirectToAction("Listing", new { area = "admin" });
                }
                else
                {
                    // With invalid model state the Listing view is rendered directly, with no
                    // message.
                    return View("Listing");
                }
            }
            catch (Exception ex)
            {
                ZENTEVEL.Utilities.SystemMessaging.WriteToLog("Error in Delete() method of User Controller page. ", ex);
            }

            // Reached only from the catch; the error is logged and no message is set.
            return View("Listing");
        }

        /// <summary>
        /// Action Result for User Menu Page
        /// </summary>
        /// <param name="id"></param>
        /// <param name="FullName"></param>
        
        public ActionResult ManageUserMenu(string id, string FullName)
        {
            ZENTEVEL.BLL.User _BLL = new ZENTEVEL.BLL.User();
            try
            {
                // A fresh model is set before GetUserMenuDetails runs, so the view still gets a
                // non-null model if that call throws; id must parse as a GUID.
                _BLL.UpdateUserDetails = new BE.ViewModel.UpdateUserDetails();
                ViewBag.SelectedUserName = FullName;
                _BLL.GetUserMenuDetails(new Guid(id));
            }
            catch (Exception ex)
            {
                ZENTEVEL.Utilities.SystemMessaging.WriteToLog("Error in ManageUserMenu() method of User Controller page. ", ex);
            }

            return View(_BLL.UpdateUserDetails);
        }

        /// <summary>
        /// Action Result for Saving User Menu Page
        /// </summary>
        /// <param name="MenuID"></param>
        /// <param name="UserID"></param>
        /// <param name="IsChecked"></param>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult SaveUserMenu(int MenuID, string UserID, bool IsChecked)
        {
            // Each call saves one menu toggle for one user, passing IsChecked through unchanged to
            // SaveMenuToUser.
            ZENTEVEL.BLL.User _BLL = new ZENTEVEL.BLL.User();
            try
            {
                //Saving UserMenu
                _BLL.SaveMenuToUser(MenuID, new Guid(UserID), IsChecked);
            }
            catch (Exception ex)
            {
                ZENTEVEL.Utilities.SystemMessaging.WriteToLog("Error in SaveUserMenu() method of User Controller page. ", ex);
                return new HttpStatusCodeResult(HttpStatusCode.InternalServerError);
            }
            // MVC turns a null result into an empty 200 response, which the caller can tell apart
            // from the 500 returned on failure.
            return null;
        }

        /// <summary>
        /// Get List of User for Displaying into Data Tables
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public ActionResult Get([ModelBinder(typeof(DataTablesBinder))] IDataTablesRequest requestModel)
        {
            ZENTEVEL.BLL.User _BLL = new ZENTEVEL.BLL.User();
            try
            {
                // Loads every user into UserList; search, sort and paging below all run in memory
                // on that list.
                _BLL.GetUsers();

                List<Users> ls_Users = _BLL.UserList; // Final Filtered List of Users
                // The count before search becomes recordsTotal, and filteredCount after search
                // becomes recordsFiltered.
                var totalRecords = _BLL.UserList.Count(); // Total Records Count

                // Apply filters for searching
                if (requestModel.Search.Value != string.Empty)
                {
                    // Matching uses string.Contains, an ordinal, case-sensitive substring test,
                    // e.g. "ann" matches "Joanna" but not "Ann".
                    var value = requestModel.Search.Value.Trim();
                    ls_Users = _BLL.UserList.Where(p => p.FirstName.Contains(value) ||
                                        p.LastName.Contains(value) || p.UserName.Contains(value) || p.Email.Contains(value)).ToList();
                }

                var filteredCount = ls_Users.Count();

                // Apply sorting
                var sortedColumns = requestModel.Columns.GetSortedColumns();
                var orderByString = String.Empty;

                foreach (var column in sortedColumns)
                {
                    // A comma goes before every clause but the first, e.g. sorting FirstName
                    // ascending then Email descending gives "FirstName asc,Email desc".
                    orderByString += orderByString != String.Empty ? "," : "";

                    orderByString += (column.Data) + (column.SortDirection ==
                    Column.OrderDirection.Ascendant ? " asc" : " desc");
                }
                // Dynamic LINQ parses the clause, so each column's Data must name a Users
                // property; with no sort requested the list is ordered by "UserName asc".
                ls_Users = ls_Users.OrderBy(orderByString == string.Empty ? "UserName asc" : orderByString).ToList();

                // Apply paging
                ls_Users = ls_Users.Skip(requestModel.Start).Take(
                   requestModel.Length).ToList();

                // Creating DataTablesResponse
                var result = ls_Users.Select(user => new
                    {
                        user.UserId,
                        user.UserName,
                        user.FirstName,
                        user.LastName,
                        user.Email
                    }).ToList();

                // Draw is echoed so the client can match this answer to its request; with Start 20
                // and Length 10 the page holds rows 21 to 30 of the sorted, filtered list.
                return Json(new DataTablesResponse(requestModel.Draw, result, filteredCount,
                    totalRecords), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                ZENTEVEL.Utilities.SystemMessaging.WriteToLog("Error in Get() method of User Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
            }
            // On failure the grid gets the same Draw with no rows and zero counts.
            return Json(new DataTablesResponse(requestModel.Draw, null, 0, 0), JsonRequestBehavior.AllowGet);
        }

        #region Helpers

        /// <summary>
        /// Adds one model error per Identity error under the blank key, so each appears in the
        /// form's validation summary.
        /// </summary>
        private void AddErrors(IdentityResult result)
        {
            foreach (var error in result.Errors)
            {
                ModelState.AddModelError("", error);
            }
        }

        /// <summary>
        /// Adds the given text as a single model error under the blank key.
        /// </summary>
        private void AddErrors(string result)
        {
            ModelState.AddModelError("", result);
        }
        #endregion

    }
}
