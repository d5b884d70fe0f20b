/*
 * Admin controller for equipment sale requests and for the reusable reply messages used to answer
 * them. Each action creates a SellYourEquipment object, calls one of its methods and returns the
 * view model that object fills in objSellYourEquipmentViewModel, as a view, a partial or JSON.
 * Requests are listed by status, opened in detail, processed through a reply form with three
 * submit buttons, or set to status 3 by Delete and MoveToTrash. Errors are logged through
 * SystemMessaging and become a message, a JSON failure flag or a 500 response.
 */
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.Mvc;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class SellYourEquipmentAdminController : Controller
    {
        /// <summary>
        /// Action Method to List Sell Us Request
        /// </summary>
        /// <returns></returns>
        public ActionResult AssignmentList()
        {
            SellYourEquipment objSellYourEquipment = new SellYourEquipment();
            try
            {
                // If loading fails, the view still renders with whatever the view model holds, and
                // the error text waits in TempData for the page.
                objSellYourEquipment.GetSellYourEquipmentList(1);//Status 1
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in EmailUsList() action method of SellYourEquipmentAdminController page. ", ex);
                TempData["SellUsMessage"] = "Some system error occured, please contact administrator.";
            }
            return View(objSellYourEquipment.objSellYourEquipmentViewModel);
        }

        /// <summary>
        /// Action Method to Load List Sell Us Request
        /// </summary>
        /// <returns></returns>
        public ActionResult GetAssignmentList(int Status)
        {
            SellYourEquipment objSellYourEquipment = new SellYourEquipment();
            try
            {
                // Returns only the list partial for the status passed in; any status value goes
                // straight to the lookup, and on error the partial gets whatever list the view
                // model holds.
                objSellYourEquipment.GetSellYourEquipmentList(Status);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AssignmentList() method of SellYourEquipmentAdminController page. ", ex);
                TempData["SellUsMessage"] = "Some system error occured, please contact administrator.";
            }
            return PartialView("~/Areas/Admin/Views/SellYourEquipmentAdmin/_GetSellUsList.cshtml", objSellYourEquipment.objSellYourEquipmentViewModel.lstSellYourEquipment);
        }

        /// <summary>
        /// Action Method to Delete Sell Us Request
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int SellYourEquipmentID, int Status)
        {
            SellYourEquipment objSellYourEquipment = new SellYourEquipment();
            try
            {
                // An id of 0 gets a 400 response, a positive id has its status set to 3 with both
                // text arguments empty, and a negative id changes nothing. Every other path,
                // including an invalid ModelState or an exception, redirects to the list for the
                // same status with ControllerName added to the route values.
                if (ModelState.IsValid)
                {
                    if (SellYourEquipmentID == 0)
                    {
                        return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                    }
                    else if (SellYourEquipmentID > 0)
                    {
                        //Update SellUsReqStatusID=3
                        objSellYourEquipment.UpdateEquipmentRequestStatus(3, SellYourEquipmentID,"","");

                        TempData["SellUsMessage"] = "Email Response Cancelled !";
                    }
                    return RedirectToAction("GetAssignmentList", new { Status = Status, ControllerName = "admin" });

                }
                else
                {
                    return RedirectToAction("GetAssignmentList", new { Status = Status, ControllerName = "admin" });
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in Delete() method of SellYourEquipmentAdminController page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return RedirectToAction("GetAssignmentList", new { Status = Status, ControllerName = "admin" });
            }
        }

        /// <summary>
        /// Action Method to Load Sell Us Request Details
        /// </summary>
        /// <returns></returns>
        public ActionResult Details(int SellYourEquipmentID)
        {
            SellYourEquipment objSellYourEquipment = new SellYourEquipment();
            UtilityBLL objUtilityBLL = new UtilityBLL();
            try
            {
                // Only positive ids are looked up; a null view model or an id of 0 or less sends
                // the user back to the first list. On an exception the view renders with whatever
                // model the object holds.
                if (SellYourEquipmentID > 0)
                {
                    objSellYourEquipment.GetSellYourEquipmentDetails(SellYourEquipmentID);
                    if (objSellYourEquipment.objSellYourEquipmentViewModel != null)
                    {
                        return View(objSellYourEquipment.objSellYourEquipmentViewModel);
                    }
                    else
                    {
                        return RedirectToAction("AssignmentList", new { ControllerName = "admin" });
                    }
                }
                else
                {
                    return RedirectToAction("AssignmentList", new { ControllerName = "admin" });
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in Details() method of SellYourEquipmentAdminController page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return View(objSellYourEquipment.objSellYourEquipmentViewModel);
            }
        }

        /// <summary>
        /// Action Method to Load Default Email Message Content
        /// </summary>
        /// <param name="SellYourEquipmentMessageID"></param>
        /// <returns></returns>
        public ActionResult LoadDefaultMessageDetails(int SellYourEquipmentMessageID)
        {
            SellYourEquipment objSellYourEquipment = new SellYourEquipment();
            SellYourEquipmentMessage objSellusLeadMessage = new SellYourEquipmentMessage();
            try
            {
                // An id of 0 or less skips the lookup and returns an empty message object as JSON;
                // an exception gives a 500 response instead.
                if (SellYourEquipmentMessageID > 0)
                {
                    objSellusLeadMessage.SellYourEquipmentMessageID = SellYourEquipmentMessageID;
                    objSellusLeadMessage = objSellYourEquipment.GetSellEquipmentResponseMessageDetails(objSellusLeadMessage);
                }
                return Json(objSellusLeadMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in LoadDefaultMessageDetails() action method of SellYourEquipmentAdminController.cs => ", ex);
            }
            return new HttpStatusCodeResult(HttpStatusCode.InternalServerError);
        }

        /// <summary>
        /// Details
        /// </summary>
        /// <param name="objSellYourEquipmentViewModel"></param>
        /// <param name="submit"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Details(SellYourEquipmentViewModel objSellYourEquipmentViewModel, string submit)
        {
            //Removing Model error as we used single view for multiple button click below
            ModelState.Clear();

            SellYourEquipment objSellYourEquipment = new SellYourEquipment();
            // The submit text must match a button label exactly; each label maps to one
            // ProcessLead mode, and any other value returns the posted model unchanged. After
            // processing, the message is replaced with a new empty one so the form's message
            // fields come back blank.
            switch (submit)
            {
                case "Send and Create Opportunity":

                    objSellYourEquipmentViewModel = objSellYourEquipment.ProcessLead("SendWithOpty", objSellYourEquipmentViewModel);
                    objSellYourEquipmentViewModel.objSellYourEquipmentMessage = new SellYourEquipmentMessage();
                    break;

                case "Create Opportunity NO Send":
                    objSellYourEquipmentViewModel = objSellYourEquipment.ProcessLead("NoSendWithOpty", objSellYourEquipmentViewModel);

                    objSellYourEquipmentViewModel.objSellYourEquipmentMessage = new SellYourEquipmentMessage();
                    break;

                case "Send With NO Opportunity":
                    objSellYourEquipmentViewModel = objSellYourEquipment.ProcessLead("SendWithNoOpty", objSellYourEquipmentViewModel);
                    objSellYourEquipmentViewModel.objSellYourEquipmentMessage = new SellYourEquipmentMessage();
                    break;
            }
            return View(objSellYourEquipmentViewModel);
        }

        /// <summary>
        /// Action Method to Add/Update/Save Default Email Message Content
        /// </summary>
        /// <param name="SellYourEquipmentMessageID"></param>
        /// <param name="Name"></param>
        /// <param name="Subject"></param>
        /// <param name="Message"></param>
        /// <param name="CC"></param>
        /// <param name="BCC"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult AddUpdateLeadMessage(int SellYourEquipmentMessageID, string Name, string Subject, string Message, string CC, string BCC)
        {
            SellYourEquipment objSellYourEquipment = new SellYourEquipment();
            SellYourEquipmentMessage objSellusLeadMessage = new SellYourEquipmentMessage();
            bool isInserted = false;
            try
            {
                objSellusLeadMessage.SellYourEquipmentMessageID = SellYourEquipmentMessageID;
                objSellusLeadMessage.Name = Name;
                objSellusLeadMessage.Subject = Subject;
                objSellusLeadMessage.Message = Message;
                // Null or empty CC and BCC are stored as empty strings.
                objSellusLeadMessage.CCEmail = string.IsNullOrEmpty(CC) ? string.Empty : CC;
                objSellusLeadMessage.BCCEmail = string.IsNullOrEmpty(BCC) ? string.Empty : BCC;
                // An id of 0 marks a new entry, which the reply reports as isInserted.
                if (objSellusLeadMessage.SellYourEquipmentMessageID == 0)
                {
                    isInserted = true;
                }
                objSellusLeadMessage.UserID = SessionValues.LoggedInUserID;
                objSellYourEquipment.AddUpdateLeadMessage(objSellusLeadMessage);

                // The returned id is read from the object after AddUpdateLeadMessage, so for an
                // insert it holds whatever that call leaves in it.
                return Json(new { isSuccess = true, isInserted = isInserted, SellYourEquipmentMessageID = objSellusLeadMessage.SellYourEquipmentMessageID });
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AddUpdateLeadMessage() method of SellYourEquipmentAdminController.cs page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                // The error reply has the same shape with isSuccess false, so the client reads
                // both replies the same way.
                return Json(new { isSuccess = false, isInserted = isInserted, SellYourEquipmentMessageID = objSellusLeadMessage.SellYourEquipmentMessageID });
            }
        }


        /// <summary>
        /// Action Method to Delete Default Message
        /// </summary>
        /// <param name="SellYourEquipmentMessageID"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteLeadMessage(int SellYourEquipmentMessageID)
        {
            SellYourEquipment objSellYourEquipment = new SellYourEquipment();
            SellYourEquipmentMessage objSellusLeadMessage = new SellYourEquipmentMessage();
            try
            {
                // Deletes by id and replies with a success flag only; failures are logged and
                // reported as false.
                objSellYourEquipment.DeleteDefaultMessageEntry(SellYourEquipmentMessageID);
                return Json(new { isSuccess = true });
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in DeleteLeadMessage() method of SellYourEquipmentAdminController.cs page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(new { isSuccess = false });
            }
        }

        /// <summary>
        /// Returns the Default Message List
        /// </summary>
        /// <returns></returns>
        public ActionResult GetDefaultMessageList()
        {
            SellYourEquipment objSellYourEquipment = new SellYourEquipment();
            try
            {
                // The list is stored on the view model and then sent as a JSON array; an exception
                // gives a 500 response.
                objSellYourEquipment.objSellYourEquipmentViewModel.lstSellYourEquipmentMessage = objSellYourEquipment.LoadDefaultList();
                return Json(objSellYourEquipment.objSellYourEquipmentViewModel.lstSellYourEquipmentMessage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetDefaultMessageList() action method of SellYourEquipmentAdminController.cs => ", ex);
            }
            return new HttpStatusCodeResult(HttpStatusCode.InternalServerError);
        }

        /// <summary>
        /// Action Method to Move to Trash of Leads
        /// </summary>
        /// <param name="SellYourEquipmentID"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult MoveToTrash(int SellYourEquipmentID)
        {
            SellYourEquipment objSellYourEquipment = new SellYourEquipment();
            try
            {
                // Sets the same status 3 as Delete, but replies with JSON instead of a redirect
                // and does no id check first.
                objSellYourEquipment.UpdateEquipmentRequestStatus(3, SellYourEquipmentID,"","");
                return Json(new { isSuccess = true });
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in MoveToTrash() method of SellYourEquipmentAdminController.cs page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(new { isSuccess = false });
            }
        }

    }
}
